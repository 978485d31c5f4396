// Stand-in for the mshtml interop types that CodeReviewGUI and BrowserEventHacker use. The
// document is not parsed or laid out: it keeps the written markup as text, finds the html, head
// and title elements in it by pattern, and shows it in the AxWebBrowser stand-in's text box.
using System;
using System.Collections;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SHDocVw;

namespace mshtml
{
	public interface IHTMLEventObj
	{
		object returnValue { get; set; }
		int x { get; }
		int y { get; }
	}

	public interface IHTMLElement
	{
		string outerHTML { get; }
		string outerText { get; }
	}

	public interface IHTMLElement2
	{
		int scrollTop { get; set; }
		int scrollLeft { get; set; }
		int scrollHeight { get; }
	}

	public interface IHTMLElementCollection
	{
		object item(object name, object index);
	}

	public interface IHTMLTxtRange
	{
		string htmlText { get; }
		string text { get; }
		void scrollIntoView(bool fStart);
	}

	public interface IHTMLSelectionObject
	{
		string type { get; }
		object createRange();
	}

	public interface IHTMLDocument2
	{
		void clear();
		object open(string url, object name, object features, object replace);
		void writeln(params object[] psarray);
		void close();
		string title { get; }
		IHTMLElement body { get; }
		IHTMLSelectionObject selection { get; }
	}

	public interface IHTMLDocument3
	{
		IHTMLElementCollection getElementsByTagName(string v);
	}

	public interface HTMLDocumentEvents2
	{
		void onactivate(IHTMLEventObj pEvtObj);
		void onafterupdate(IHTMLEventObj pEvtObj);
		bool onbeforeactivate(IHTMLEventObj pEvtObj);
		bool onbeforedeactivate(IHTMLEventObj pEvtObj);
		void onbeforeeditfocus(IHTMLEventObj pEvtObj);
		bool onbeforeupdate(IHTMLEventObj pEvtObj);
		void oncellchange(IHTMLEventObj pEvtObj);
		bool onclick(IHTMLEventObj pEvtObj);
		bool oncontextmenu(IHTMLEventObj pEvtObj);
		bool oncontrolselect(IHTMLEventObj pEvtObj);
		void ondataavailable(IHTMLEventObj pEvtObj);
		void ondatasetchanged(IHTMLEventObj pEvtObj);
		void ondatasetcomplete(IHTMLEventObj pEvtObj);
		bool ondblclick(IHTMLEventObj pEvtObj);
		void ondeactivate(IHTMLEventObj pEvtObj);
		bool ondragstart(IHTMLEventObj pEvtObj);
		bool onerrorupdate(IHTMLEventObj pEvtObj);
		void onfocusin(IHTMLEventObj pEvtObj);
		void onfocusout(IHTMLEventObj pEvtObj);
		bool onhelp(IHTMLEventObj pEvtObj);
		void onkeydown(IHTMLEventObj pEvtObj);
		bool onkeypress(IHTMLEventObj pEvtObj);
		void onkeyup(IHTMLEventObj pEvtObj);
		void onmousedown(IHTMLEventObj pEvtObj);
		void onmousemove(IHTMLEventObj pEvtObj);
		void onmouseout(IHTMLEventObj pEvtObj);
		void onmouseover(IHTMLEventObj pEvtObj);
		void onmouseup(IHTMLEventObj pEvtObj);
		bool onmousewheel(IHTMLEventObj pEvtObj);
		void onpropertychange(IHTMLEventObj pEvtObj);
		void onreadystatechange(IHTMLEventObj pEvtObj);
		void onrowenter(IHTMLEventObj pEvtObj);
		bool onrowexit(IHTMLEventObj pEvtObj);
		void onrowsdelete(IHTMLEventObj pEvtObj);
		void onrowsinserted(IHTMLEventObj pEvtObj);
		void onselectionchange(IHTMLEventObj pEvtObj);
		bool onselectstart(IHTMLEventObj pEvtObj);
		bool onstop(IHTMLEventObj pEvtObj);
	}

	public class HTMLDocument : IHTMLDocument2, IHTMLDocument3, UCOMIConnectionPointContainer
	{
		private TextBox m_oView;		// shows m_sMarkup; its selection is the document's selection
		private string m_sMarkup = "";
		private StringBuilder m_oWritten = new StringBuilder();
		private string m_sUndo;			// the markup before the last delete
		private Element m_oBody;
		private Sinks m_oSinks;

		internal HTMLDocument(TextBox oView)
		{
			m_oView = oView;
			m_oBody = new Element(this, "body");
			m_oSinks = new Sinks(this);
			Show("");
		}

		public void clear()
		{
			m_oWritten.Length = 0;
		}

		public object open(string url, object name, object features, object replace)
		{
			m_oWritten.Length = 0;
			return this;
		}

		public void writeln(params object[] psarray)
		{
			m_oWritten.Append(String.Concat(psarray)).Append('\n');
		}

		// The written markup replaces the page. Its layout is done, and onpropertychange raised,
		// once the view's message loop runs.
		public void close()
		{
			m_sUndo = null;
			m_oBody.scrollHeight = 0;
			Show(m_oWritten.ToString());
			Control oWindow = m_oView.TopLevelControl ?? m_oView;
			if (oWindow.IsHandleCreated)
				oWindow.BeginInvoke(new MethodInvoker(Layout));
		}

		public string title
		{
			get { return WebUtility.HtmlDecode(Find("title", true)); }
		}

		public IHTMLElement body
		{
			get { return m_oBody; }
		}

		public IHTMLSelectionObject selection
		{
			get { return new Range(m_sMarkup.Substring(m_oView.SelectionStart, m_oView.SelectionLength), m_oView); }
		}

		public IHTMLElementCollection getElementsByTagName(string v)
		{
			// The html, head or title element is found by pattern in the markup, so the collection
			// holds at most one element and item gives that one for index 0. mshtml instead lists
			// every element with the tag in the parsed document.
			return new Elements(Find(v, false) == null ? new Element[0] : new Element[] { new Element(this, v) });
		}

		public void FindConnectionPoint(ref Guid riid, out UCOMIConnectionPoint ppCP)
		{
			ppCP = riid == typeof(HTMLDocumentEvents2).GUID ? m_oSinks : null;
		}

		public void EnumConnectionPoints(out UCOMIEnumConnectionPoints ppEnum)
		{
			// Throws NotImplementedException, whereas mshtml gives an enumerator over the
			// document's connection points. Only FindConnectionPoint can be used here.
			throw new NotImplementedException();
		}

		internal void RaiseContextMenu(int x, int y)
		{
			IHTMLEventObj e = new EventObj(x, y);
			foreach (HTMLDocumentEvents2 oSink in m_oSinks.List())
				oSink.oncontextmenu(e);
		}

		internal void Exec(OLECMDID cmdID)
		{
			switch (cmdID)
			{
				case OLECMDID.OLECMDID_DELETE:
					m_sUndo = m_sMarkup;
					Show(m_sMarkup.Remove(m_oView.SelectionStart, m_oView.SelectionLength));
					break;
				case OLECMDID.OLECMDID_UNDO:
					if (m_sUndo != null)
						Show(m_sUndo);
					m_sUndo = null;
					break;
				default:
					// There is no printer here.
					Console.WriteLine(cmdID + ": " + title);
					break;
			}
		}

		private void Show(string sMarkup)
		{
			m_sMarkup = sMarkup;
			m_oView.Text = sMarkup;
			m_oView.Select(0, 0);
		}

		private void Layout()
		{
			m_oBody.scrollHeight = m_oView.Lines.Length * m_oView.Font.Height;
			foreach (HTMLDocumentEvents2 oSink in m_oSinks.List())
				oSink.onpropertychange(new EventObj(0, 0));
		}

		// The first element with this tag, whole or only its content; null if there is none.
		private string Find(string sTag, bool bContent)
		{
			Match oMatch = Regex.Match(m_sMarkup, "<" + sTag + @"\b[^>]*>(.*?)</" + sTag + ">", RegexOptions.Singleline | RegexOptions.IgnoreCase);
			return oMatch.Success ? oMatch.Groups[bContent ? 1 : 0].Value : null;
		}

		private static string Text(string sHTML)
		{
			return WebUtility.HtmlDecode(Regex.Replace(sHTML, "<[^>]*>", ""));
		}

		private class Element : IHTMLElement, IHTMLElement2
		{
			private HTMLDocument m_oDocument;
			private string m_sTag;

			public Element(HTMLDocument oDocument, string sTag)
			{
				m_oDocument = oDocument;
				m_sTag = sTag;
			}

			public string outerHTML
			{
				get { return m_oDocument.Find(m_sTag, false) ?? ""; }
			}

			public string outerText
			{
				get { return Text(outerHTML); }
			}

			/// <summary>
			/// These are plain stored numbers that scroll nothing, unlike mshtml, where setting
			/// scrollTop or scrollLeft scrolls the element and scrollHeight is measured from the
			/// layout. Here close sets scrollHeight to 0 and Layout sets it to the line count times
			/// the font height.
			/// </summary>
			public int scrollTop { get; set; }
			public int scrollLeft { get; set; }
			public int scrollHeight { get; set; }
		}

		private class Elements : IHTMLElementCollection
		{
			private Element[] m_aoElements;

			public Elements(Element[] aoElements)
			{
				m_aoElements = aoElements;
			}

			public object item(object name, object index)
			{
				int nIndex = Convert.ToInt32(name);
				return nIndex < m_aoElements.Length ? m_aoElements[nIndex] : null;
			}
		}

		private class Range : IHTMLSelectionObject, IHTMLTxtRange
		{
			private string m_sHTML;
			private TextBox m_oView;

			public Range(string sHTML, TextBox oView)
			{
				m_sHTML = sHTML;
				m_oView = oView;
			}

			public string type
			{
				get { return m_sHTML.Length > 0 ? "Text" : "None"; }
			}

			public object createRange()
			{
				return this;
			}

			public string htmlText
			{
				get { return m_sHTML; }
			}

			public string text
			{
				get { return Text(m_sHTML); }
			}

			/// <summary>
			/// fStart is ignored and the text box only scrolls to its caret, whereas mshtml aligns
			/// the range with the top or the bottom of the window as fStart asks.
			/// </summary>
			public void scrollIntoView(bool fStart)
			{
				m_oView.ScrollToCaret();
			}
		}

		private class EventObj : IHTMLEventObj
		{
			public EventObj(int x, int y)
			{
				this.x = x;
				this.y = y;
			}

			public object returnValue { get; set; }
			public int x { get; private set; }
			public int y { get; private set; }
		}

		// The HTMLDocumentEvents2 connection point: keeps the advised sinks by cookie.
		private class Sinks : UCOMIConnectionPoint
		{
			private HTMLDocument m_oDocument;
			private SortedList m_oSinks = new SortedList();
			private int m_nNextCookie = 1;

			public Sinks(HTMLDocument oDocument)
			{
				m_oDocument = oDocument;
			}

			public ArrayList List()
			{
				return new ArrayList(m_oSinks.Values);
			}

			public void Advise(object pUnkSink, out int pdwCookie)
			{
				pdwCookie = m_nNextCookie++;
				m_oSinks.Add(pdwCookie, pUnkSink);
			}

			public void Unadvise(int dwCookie)
			{
				m_oSinks.Remove(dwCookie);
			}

			public void GetConnectionInterface(out Guid pIID)
			{
				pIID = typeof(HTMLDocumentEvents2).GUID;
			}

			public void GetConnectionPointContainer(out UCOMIConnectionPointContainer ppCPC)
			{
				ppCPC = m_oDocument;
			}

			public void EnumConnections(out UCOMIEnumConnections ppEnum)
			{
				// Throws NotImplementedException, where mshtml enumerates the advised sinks; List
				// gives them instead.
				throw new NotImplementedException();
			}
		}
	}
}
