// Stand-in for the Internet Explorer ActiveX control. It renders nothing: it shows the document's
// markup as read-only, selectable text, whose selection is the document's selection, and it
// raises the document's oncontextmenu on a right-click. ExecWB deletes and undoes in the
// document; print, print preview and page setup only print a line on standard output.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SHDocVw;

namespace AxSHDocVw
{
	public class AxWebBrowser : Control, ISupportInitialize
	{
		private TextBox m_oView = new TextBox();
		private mshtml.HTMLDocument m_oDocument;

		public AxWebBrowser()
		{
			m_oView.Multiline = true;
			m_oView.ReadOnly = true;
			m_oView.WordWrap = false;
			m_oView.HideSelection = false;
			m_oView.ScrollBars = ScrollBars.Both;
			m_oView.Font = new Font(FontFamily.GenericMonospace, 9);
			// An empty menu keeps the text box's own menu away; the page's menu is the program's.
			m_oView.ContextMenu = new ContextMenu();
			m_oView.MouseUp += new MouseEventHandler(View_MouseUp);
			Controls.Add(m_oView);
		}

		public AxHost.State OcxState { get; set; }

		public object Document
		{
			get { return m_oDocument; }
		}

		public void BeginInit() { }

		public void EndInit() { }

		// Any address gives a new, empty document at once.
		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			m_oDocument = new mshtml.HTMLDocument(m_oView);
		}

		public void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, ref object pvaIn, ref object pvaOut)
		{
			m_oDocument.Exec(cmdID);
		}

		// The text box fills the control. It is sized here, since Mono lays out no docked child
		// while the control is hidden.
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			m_oView.Size = ClientSize;
		}

		private void View_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right && m_oDocument != null)
				m_oDocument.RaiseContextMenu(e.X, e.Y);
		}
	}
}
