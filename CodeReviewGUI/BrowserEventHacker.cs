/*
 * Forwards the events of an HTML document to ordinary .NET events. The object registers itself as
 * the document's event sink: subscribe finds the document's connection point for the
 * HTMLDocumentEvents2 interface and calls Advise on it, and unsubscribe hands the returned cookie
 * back to Unadvise. Once registered, the document calls the explicit interface methods below. Each
 * one raises the public event of the same name with the event object. The methods that return bool
 * pass a verdict derived from returnValue back to the page. The cookie and the connection point
 * are the shared state. A subscription lasts until the Document setter replaces it, or until
 * Dispose or the finalizer ends it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using mshtml;
using SHDocVw;

namespace LanraRel.CodeReview {

  public class BrowserEventHacker : HTMLDocumentEvents2, IDisposable {

    /// <summary>
    /// Handlers receive the document's own event object, so they can read its properties and set
    /// returnValue to influence the events that return bool.
    /// </summary>
    public delegate void BrowserEvent( IHTMLEventObj e );

    /// <summary>
    /// The document whose events are relayed; it stays null when the parameterless constructor is
    /// used, until Document is set.
    /// </summary>
    private HTMLDocument m_document;
    /// <summary>
    /// Set to -1 whenever no subscription is active; unsubscribe relies on this value to know
    /// whether there is anything to release.
    /// </summary>
    private int m_subscriberCookie = -1;
    /// <summary>
    /// Kept so that Unadvise goes to the same connection point that Advise was called on, even
    /// after m_document has been replaced.
    /// </summary>
    private UCOMIConnectionPoint m_connectionPoint;

    /// <summary>
    /// Creates the object without a subscription; no events arrive until a document is assigned
    /// through Document.
    /// </summary>
    public BrowserEventHacker() { }

    /// <summary>
    /// Subscribes at once, so the document must be non-null and support connection points, or
    /// construction throws.
    /// </summary>
    public BrowserEventHacker( HTMLDocument document) {
      m_document = document;
      this.subscribe();
    }
            
    public HTMLDocument Document {
      get {
        return m_document;
      }
      // Releasing the old subscription first matters. Otherwise the old document keeps calling
      // this sink, and subscribe overwrites the cookie, leaving no way to call Unadvise on the old
      // document.
      set {
        this.unsubscribe();
        m_document = value;
        this.subscribe();
      }
    }

    /// <summary>
    /// Releases the subscription if Dispose was never called; Dispose suppresses this finalizer.
    /// </summary>
    ~BrowserEventHacker() {
      this.unsubscribe();
    }

    /// <summary>
    /// Returns early when nothing is subscribed, so it can be called repeatedly, for example by the
    /// setter before the first subscription or by Dispose after a setter call.
    /// </summary>
    private void unsubscribe() {
      if (m_subscriberCookie == -1 ) {
        return;
      }
      // Both the cookie and the connection point come from the same earlier subscribe call, so
      // they always belong together.
      m_connectionPoint.Unadvise( m_subscriberCookie );
      m_connectionPoint = null;
      m_subscriberCookie = -1;
    }

    private void subscribe() {
      // This cast succeeds only for a non-null document object that implements the connection
      // point container interface. A null reference makes the next call throw
      // NullReferenceException, and an object without that interface makes the cast throw
      // InvalidCastException.
      UCOMIConnectionPointContainer connectionPointContainer = (UCOMIConnectionPointContainer)m_document;
      // The interface GUID selects the event set whose methods this class implements; a different
      // GUID would route calls the sink cannot handle.
      Guid htmlDocEvents2Guid = typeof(HTMLDocumentEvents2).GUID;
      connectionPointContainer.FindConnectionPoint( 
        ref htmlDocEvents2Guid, 
        out m_connectionPoint);
      // Registers this object as the receiver; the cookie it returns is the only handle Unadvise
      // accepts later.
      m_connectionPoint.Advise( this, out m_subscriberCookie );
    }
  
    public event BrowserEvent onactivate;
			
    /// <summary>
    /// Events with no subscriber are still received from the document and simply dropped by the
    /// null check.
    /// </summary>
    void HTMLDocumentEvents2.onactivate( IHTMLEventObj pEvtObj ) {
      if ( onactivate != null) {
        onactivate( pEvtObj );
      }
    }
    public event BrowserEvent onafterupdate;
			
    void HTMLDocumentEvents2.onafterupdate( IHTMLEventObj pEvtObj ) {
      if ( onafterupdate != null) {
        onafterupdate( pEvtObj );
      }
    }
    public event BrowserEvent onbeforeactivate;
			
    bool HTMLDocumentEvents2.onbeforeactivate( IHTMLEventObj pEvtObj ) {
      if ( onbeforeactivate != null) {
        onbeforeactivate( pEvtObj );
      }
      // An event whose returnValue no handler set lets the page go on with its default action; a
      // handler that wants to cancel sets returnValue to false, and that value is what the page
      // receives.
      return( pEvtObj.returnValue == null || ( bool ) pEvtObj.returnValue);
    }
    public event BrowserEvent onbeforedeactivate;
			
    bool HTMLDocumentEvents2.onbeforedeactivate( IHTMLEventObj pEvtObj ) {
      if ( onbeforedeactivate != null) {
        onbeforedeactivate( pEvtObj );
      }
      return( pEvtObj.returnValue == null || ( bool ) pEvtObj.returnValue);
    }
    public event BrowserEvent onbeforeeditfocus;
			
    /// <summary>
    /// For events declared void, the page gets no result from this method, so any returnValue a
    /// handler sets is not read here.
    /// </summary>
    void HTMLDocumentEvents2.onbeforeeditfocus( IHTMLEventObj pEvtObj ) {
      if ( onbeforeeditfocus != null) {
        onbeforeeditfocus( pEvtObj );
      }
    }
    public event BrowserEvent onbeforeupdate;
			
    bool HTMLDocumentEvents2.onbeforeupdate( IHTMLEventObj pEvtObj ) {
      if ( onbeforeupdate != null) {
        onbeforeupdate( pEvtObj );
      }
      return( pEvtObj.returnValue == null || ( bool ) pEvtObj.returnValue);
    }
    public event BrowserEvent oncellchange;
			
    void HTMLDocumentEvents2.oncellchange( IHTMLEventObj pEvtObj ) {
      if ( oncellchange != null) {
        oncellchange( pEvtObj );
      }
    }
    public event BrowserEvent onclick;
			
    /// <summary>
    /// With no handler attached returnValue stays null and the result is true. If a handler sets
    /// returnValue to false, the cast yields false, and that is returned. A returnValue that is not
    /// a bool makes the cast throw.
    /// </summary>
    bool HTMLDocumentEvents2.onclick( IHTMLEventObj pEvtObj ) {
      if ( onclick != null) {
        onclick( pEvtObj );
      }
      return( pEvtObj.returnValue == null || ( bool ) pEvtObj.returnValue);
    }
    public event BrowserEvent oncontextmenu;
			
    /// <summary>
    /// Follows the same rule as onclick, so a handler can cancel the page's context menu by setting
    /// returnValue to false.
    /// </summary>
    bool HTMLDocumentEvents2.oncontextmenu( IHTMLEventObj pEvtObj ) {
      if ( oncontextmenu != null) {
        oncontextmenu( pEvtObj );
      }
      return( pEvtObj.returnValue == null || ( bool ) pEvtObj.returnValue);
    }
    public event BrowserEvent oncontrolselect;
			
    bool HTMLDocumentEvents2.oncontrolselect( IHTMLEventObj pEvtObj ) {
      if ( oncontrolselect != null) {
        oncontrolselect( pEvtObj );
      }
      return( pEvtObj.returnValue == null || ( bool ) pEvtObj.returnValue);
    }
    public event BrowserEvent ondataavailable;
			
    void HTMLDocumentEvents2.ondataavailable( IHTMLEventObj pEvtObj ) {
      if ( ondataavailable != null) {
        ondataavailable( pEvtObj );
      }
    }
    public event BrowserEvent ondatasetchanged;
			
    void HTMLDocumentEvents2.ondatasetchanged( IHTMLEventObj pEvtObj ) {
      if ( ondatasetchanged != null) {
        ondatasetchanged( pEvtObj );
      }
    }
    public event BrowserEvent ondatasetcomplete;
			
    void HTMLDocumentEvents2.ondatasetcomplete( IHTMLEventObj pEvtObj ) {
      if ( ondatasetcomplete != null) {
        ondatasetcomplete( pEvtObj );
      }
    }
    public event BrowserEvent ondblclick;
			
    bool HTMLDocumentEvents2.ondblclick( IHTMLEventObj pEvtObj ) {
      if ( ondblclick != null) {
        ondblclick( pEvtObj );
      }
      return( pEvtObj.returnValue == null || ( bool ) pEvtObj.returnValue);
    }
    public event BrowserEvent ondeactivate;
			
    void HTMLDocumentEvents2.ondeactivate( IHTMLEventObj pEvtObj ) {
      if ( ondeactivate != null) {
        ondeactivate( pEvtObj );
      }
    }
    public event BrowserEvent ondragstart;
			
    bool HTMLDocumentEvents2.ondragstart( IHTMLEventObj pEvtObj ) {
      if ( ondragstart != null) {
        ondragstart( pEvtObj );
      }
      return( pEvtObj.returnValue == null || ( bool ) pEvtObj.returnValue);
    }
    public event BrowserEvent onerrorupdate;
			
    bool HTMLDocumentEvents2.onerrorupdate( IHTMLEventObj pEvtObj ) {
      if ( onerrorupdate != null) {
        onerrorupdate( pEvtObj );
      }
      return( pEvtObj.returnValue == null || ( bool ) pEvtObj.returnValue);
    }
    public event BrowserEvent onfocusin;
			
    void HTMLDocumentEvents2.onfocusin( IHTMLEventObj pEvtObj ) {
      if ( onfocusin != null) {
        onfocusin( pEvtObj );
      }
    }
    public event BrowserEvent onfocusout;
			
    void HTMLDocumentEvents2.onfocusout( IHTMLEventObj pEvtObj ) {
      if ( onfocusout != null) {
        onfocusout( pEvtObj );
      }
    }
    public event BrowserEvent onhelp;
			
    /// <summary>
    /// Like the other bool events, this returns true unless a handler stored false in returnValue.
    /// </summary>
    bool HTMLDocumentEvents2.onhelp( IHTMLEventObj pEvtObj ) {
      if ( onhelp != null) {
        onhelp( pEvtObj );
      }
      return( pEvtObj.returnValue == null || ( bool ) pEvtObj.returnValue);
    }
    public event BrowserEvent onkeydown;
			
    void HTMLDocumentEvents2.onkeydown( IHTMLEventObj pEvtObj ) {
      if ( onkeydown != null) {
        onkeydown( pEvtObj );
      }
    }
    public event BrowserEvent onkeypress;
			
    /// <summary>
    /// Keystrokes reach the page only if this returns true, which is the case whenever returnValue
    /// is left null or set to true.
    /// </summary>
    bool HTMLDocumentEvents2.onkeypress( IHTMLEventObj pEvtObj ) {
      if ( onkeypress != null) {
        onkeypress( pEvtObj );
      }
      return( pEvtObj.returnValue == null || ( bool ) pEvtObj.returnValue);
    }
    public event BrowserEvent onkeyup;
			
    void HTMLDocumentEvents2.onkeyup( IHTMLEventObj pEvtObj ) {
      if ( onkeyup != null) {
        onkeyup( pEvtObj );
      }
    }
    public event BrowserEvent onmousedown;
			
    void HTMLDocumentEvents2.onmousedown( IHTMLEventObj pEvtObj ) {
      if ( onmousedown != null) {
        onmousedown( pEvtObj );
      }
    }
    public event BrowserEvent onmousemove;
			
    void HTMLDocumentEvents2.onmousemove( IHTMLEventObj pEvtObj ) {
      if ( onmousemove != null) {
        onmousemove( pEvtObj );
      }
    }
    public event BrowserEvent onmouseout;
			
    void HTMLDocumentEvents2.onmouseout( IHTMLEventObj pEvtObj ) {
      if ( onmouseout != null) {
        onmouseout( pEvtObj );
      }
    }
    public event BrowserEvent onmouseover;
			
    void HTMLDocumentEvents2.onmouseover( IHTMLEventObj pEvtObj ) {
      if ( onmouseover != null) {
        onmouseover( pEvtObj );
      }
    }
    public event BrowserEvent onmouseup;
			
    void HTMLDocumentEvents2.onmouseup( IHTMLEventObj pEvtObj ) {
      if ( onmouseup != null) {
        onmouseup( pEvtObj );
      }
    }
    public event BrowserEvent onmousewheel;
			
    /// <summary>
    /// Setting returnValue to false in a handler makes this method return false.
    /// </summary>
    bool HTMLDocumentEvents2.onmousewheel( IHTMLEventObj pEvtObj ) {
      if ( onmousewheel != null) {
        onmousewheel( pEvtObj );
      }
      return( pEvtObj.returnValue == null || ( bool ) pEvtObj.returnValue);
    }
    public event BrowserEvent onpropertychange;
			
    void HTMLDocumentEvents2.onpropertychange( IHTMLEventObj pEvtObj ) {
      if ( onpropertychange != null) {
        onpropertychange( pEvtObj );
      }
    }
    public event BrowserEvent onreadystatechange;
			
    void HTMLDocumentEvents2.onreadystatechange( IHTMLEventObj pEvtObj ) {
      if ( onreadystatechange != null) {
        onreadystatechange( pEvtObj );
      }
    }
    public event BrowserEvent onrowenter;
			
    void HTMLDocumentEvents2.onrowenter( IHTMLEventObj pEvtObj ) {
      if ( onrowenter != null) {
        onrowenter( pEvtObj );
      }
    }
    public event BrowserEvent onrowexit;
			
    bool HTMLDocumentEvents2.onrowexit( IHTMLEventObj pEvtObj ) {
      if ( onrowexit != null) {
        onrowexit( pEvtObj );
      }
      return( pEvtObj.returnValue == null || ( bool ) pEvtObj.returnValue);
    }
    public event BrowserEvent onrowsdelete;
			
    void HTMLDocumentEvents2.onrowsdelete( IHTMLEventObj pEvtObj ) {
      if ( onrowsdelete != null) {
        onrowsdelete( pEvtObj );
      }
    }
    public event BrowserEvent onrowsinserted;
			
    void HTMLDocumentEvents2.onrowsinserted( IHTMLEventObj pEvtObj ) {
      if ( onrowsinserted != null) {
        onrowsinserted( pEvtObj );
      }
    }
    public event BrowserEvent onselectionchange;
			
    void HTMLDocumentEvents2.onselectionchange( IHTMLEventObj pEvtObj ) {
      if ( onselectionchange != null) {
        onselectionchange( pEvtObj );
      }
    }
    public event BrowserEvent onselectstart;
			
    bool HTMLDocumentEvents2.onselectstart( IHTMLEventObj pEvtObj ) {
      if ( onselectstart != null) {
        onselectstart( pEvtObj );
      }
      return( pEvtObj.returnValue == null || ( bool ) pEvtObj.returnValue);
    }
    public event BrowserEvent onstop;
			
    /// <summary>
    /// This is the last relayed event; each bool event applies the same returnValue rule.
    /// </summary>
    bool HTMLDocumentEvents2.onstop( IHTMLEventObj pEvtObj ) {
      if ( onstop != null) {
        onstop( pEvtObj );
      }
      return( pEvtObj.returnValue == null || ( bool ) pEvtObj.returnValue);
    }
            
    /// <summary>
    /// Ends the subscription deterministically, instead of waiting for the finalizer to run.
    /// </summary>
    public void Dispose() {
      this.unsubscribe();
      // Skips the finalizer, since unsubscribe has already run and the cookie is back at -1.
      GC.SuppressFinalize( this );
    }
  }
}
