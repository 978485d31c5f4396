/*
 * Runs diff and syntax-highlighting passes over source files and shows each resulting HTML page in
 * an embedded web browser control, with a list box for switching between pages. The review
 * commands read options from a MainDialog, configure the shared Difference and Highlighter
 * objects, and append one HTMLInfo entry per accepted file. m_aoHTMLInfo and lstFiles.Items are
 * kept index-aligned, because every add and remove touches both. Changing the selection stores the
 * outgoing page's live HTML and scroll position back into its HTMLInfo, then writes the new page
 * into the browser document. layoutControls derives visibility and menu enablement from the page
 * count, and the edit, print and save commands act on whatever document the browser currently
 * holds.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Threading;
using System.Reflection;
using SHDocVw;

namespace LanraRel.CodeReview
{
	/// <summary>
	/// Shows the results of a code review diff/highlight in a GUI vs. a console
	/// </summary>
	/// <remarks>
	/// Written for the functionality of the CodeReview command-line program, but with a GUI
	/// </remarks>

	#region CodeReviewGUI Class

	internal class CodeReviewGUI : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		private AxSHDocVw.AxWebBrowser axWebBrowser1;
		private System.Windows.Forms.ListBox lstFiles;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.ContextMenu mnuRightClick;
		private System.Windows.Forms.MainMenu mnuMain;
		private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.MenuItem mnuEdit;
		private System.Windows.Forms.MenuItem mnuAbout;
		private System.Windows.Forms.MenuItem mnuRightClickCopy;
		private System.Windows.Forms.MenuItem mnuRightClickDelete;
		private System.Windows.Forms.MenuItem mnuRightClickCut;
		private System.Windows.Forms.MenuItem mnuEditCut;
		private System.Windows.Forms.MenuItem mnuEditCopy;
		private System.Windows.Forms.MenuItem mnuEditDelete;
		private System.Windows.Forms.MenuItem mnuEditUndo;
		private System.Windows.Forms.MenuItem mnuFileOpen;
		private System.Windows.Forms.MenuItem mnuFileClose;
		private System.Windows.Forms.MenuItem mnuFileSave;
		private System.Windows.Forms.MenuItem mnuFilePrint;
		private System.Windows.Forms.MenuItem mnuFilePrintPreview;
		private System.Windows.Forms.MenuItem mnuFileExit;
		private System.Windows.Forms.MenuItem menuFileSeparator;
		private System.Windows.Forms.MenuItem menuFileSeparator2;
		private System.Windows.Forms.MenuItem mnuFileReviewFiles;
		private System.Windows.Forms.MenuItem mnuFileReviewDirectories;
		private System.Windows.Forms.MenuItem mnuFileSaveAll;
		private System.Windows.Forms.MenuItem mnuFilePrintAll;

		/// <summary>
		/// Created in the Load handler and reconfigured on every review run, so settings not
		/// touched by a later dialog keep their previous values.
		/// </summary>
		private Difference		m_oDifference;
		private Highlighter		m_oHighlighter;
		/// <summary>
		/// Wraps events of the current browser document; it is replaced whenever the browser hands
		/// back a different document object.
		/// </summary>
		private BrowserEventHacker m_beh;
		/// <summary>
		/// Parallel to lstFiles.Items: entry n holds the page shown for list item n. It stays null
		/// until the first page is added.
		/// </summary>
		private ArrayList		m_aoHTMLInfo;	// the HTML for each file
		/// <summary>
		/// Index whose page is currently in the browser; -1 means there is nothing to save back
		/// when the selection changes.
		/// </summary>
		private int				m_nCurFile	= -1;	// Current lstFiles selection
		/// <summary>
		/// List text of the page in the browser, compared with the document title before that
		/// page's edits are saved back.
		/// </summary>
		private string			m_sCurFileName = "";	// Name of current file name

		#region Constructor

		public CodeReviewGUI()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Force an initial blank-page so we can access the document
			//
			Object     URLEmpty    = Missing.Value;
			// Each optional by-reference COM argument gets Missing.Value; without this initial
			// page, axWebBrowser1.Document would be null and refreshSelectedHTMLFile would throw.
			axWebBrowser1.Navigate("about:blank", ref URLEmpty, ref URLEmpty, ref URLEmpty, ref URLEmpty);
			return;
		}

		#endregion

		#region Dispose (boilerplate code)

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
				// The hacker is created lazily on the first page display, so it can still be null
				// here.
				if(m_beh != null)
				{
					m_beh.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CodeReviewGUI));
			this.axWebBrowser1 = new AxSHDocVw.AxWebBrowser();
			this.mnuRightClick = new System.Windows.Forms.ContextMenu();
			this.mnuRightClickCut = new System.Windows.Forms.MenuItem();
			this.mnuRightClickCopy = new System.Windows.Forms.MenuItem();
			this.mnuRightClickDelete = new System.Windows.Forms.MenuItem();
			this.mnuMain = new System.Windows.Forms.MainMenu(this.components);
			this.mnuFile = new System.Windows.Forms.MenuItem();
			this.mnuFileOpen = new System.Windows.Forms.MenuItem();
			this.mnuFileReviewFiles = new System.Windows.Forms.MenuItem();
			this.mnuFileReviewDirectories = new System.Windows.Forms.MenuItem();
			this.mnuFileSave = new System.Windows.Forms.MenuItem();
			this.mnuFileSaveAll = new System.Windows.Forms.MenuItem();
			this.mnuFileClose = new System.Windows.Forms.MenuItem();
			this.menuFileSeparator = new System.Windows.Forms.MenuItem();
			this.mnuFilePrint = new System.Windows.Forms.MenuItem();
			this.mnuFilePrintAll = new System.Windows.Forms.MenuItem();
			this.mnuFilePrintPreview = new System.Windows.Forms.MenuItem();
			this.menuFileSeparator2 = new System.Windows.Forms.MenuItem();
			this.mnuFileExit = new System.Windows.Forms.MenuItem();
			this.mnuEdit = new System.Windows.Forms.MenuItem();
			this.mnuEditCut = new System.Windows.Forms.MenuItem();
			this.mnuEditCopy = new System.Windows.Forms.MenuItem();
			this.mnuEditDelete = new System.Windows.Forms.MenuItem();
			this.mnuEditUndo = new System.Windows.Forms.MenuItem();
			this.mnuAbout = new System.Windows.Forms.MenuItem();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.lstFiles = new System.Windows.Forms.ListBox();
			((System.ComponentModel.ISupportInitialize)(this.axWebBrowser1)).BeginInit();
			this.SuspendLayout();
			// 
			// axWebBrowser1
			// 
			this.axWebBrowser1.Enabled = true;
			this.axWebBrowser1.Location = new System.Drawing.Point(120, 0);
			this.axWebBrowser1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWebBrowser1.OcxState")));
			this.axWebBrowser1.Size = new System.Drawing.Size(664, 136);
			this.axWebBrowser1.TabIndex = 0;
			this.axWebBrowser1.Visible = false;
			// 
			// mnuRightClick
			// 
			this.mnuRightClick.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.mnuRightClickCut,
				this.mnuRightClickCopy,
				this.mnuRightClickDelete});
			this.mnuRightClick.Popup += new System.EventHandler(this.mnuRightClick_Popup);
			// 
			// mnuRightClickCut
			// 
			this.mnuRightClickCut.Enabled = false;
			this.mnuRightClickCut.Index = 0;
			this.mnuRightClickCut.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			this.mnuRightClickCut.Text = "Cu&t";
			this.mnuRightClickCut.Click += new System.EventHandler(this.mnuCut_Click);
			// 
			// mnuRightClickCopy
			// 
			this.mnuRightClickCopy.Enabled = false;
			this.mnuRightClickCopy.Index = 1;
			this.mnuRightClickCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.mnuRightClickCopy.Text = "&Copy";
			this.mnuRightClickCopy.Click += new System.EventHandler(this.mnuCopy_Click);
			// 
			// mnuRightClickDelete
			// 
			this.mnuRightClickDelete.Enabled = false;
			this.mnuRightClickDelete.Index = 2;
			this.mnuRightClickDelete.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.mnuRightClickDelete.Text = "&Delete";
			this.mnuRightClickDelete.Click += new System.EventHandler(this.mnuDelete_Click);
			// 
			// mnuMain
			// 
			this.mnuMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.mnuFile,
				this.mnuEdit,
				this.mnuAbout});
			// 
			// mnuFile
			// 
			this.mnuFile.Index = 0;
			this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.mnuFileOpen,
				this.mnuFileReviewFiles,
				this.mnuFileReviewDirectories,
				this.mnuFileSave,
				this.mnuFileSaveAll,
				this.mnuFileClose,
				this.menuFileSeparator,
				this.mnuFilePrint,
				this.mnuFilePrintAll,
				this.mnuFilePrintPreview,
				this.menuFileSeparator2,
				this.mnuFileExit});
			this.mnuFile.Text = "&File";
			// 
			// mnuFileOpen
			// 
			this.mnuFileOpen.Index = 0;
			this.mnuFileOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.mnuFileOpen.Text = "&Open...";
			this.mnuFileOpen.Click += new System.EventHandler(this.mnuFileOpen_Click);
			// 
			// mnuFileReviewFiles
			// 
			this.mnuFileReviewFiles.Index = 1;
			this.mnuFileReviewFiles.Shortcut = System.Windows.Forms.Shortcut.CtrlR;
			this.mnuFileReviewFiles.Text = "Review &Files...";
			this.mnuFileReviewFiles.Click += new System.EventHandler(this.mnuFileReviewFiles_Click);
			// 
			// mnuFileReviewDirectories
			// 
			this.mnuFileReviewDirectories.Index = 2;
			this.mnuFileReviewDirectories.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftR;
			this.mnuFileReviewDirectories.Text = "Review &Directories...";
			this.mnuFileReviewDirectories.Click += new System.EventHandler(this.mnuFileReviewDirectories_Click);
			// 
			// mnuFileSave
			// 
			this.mnuFileSave.Enabled = false;
			this.mnuFileSave.Index = 3;
			this.mnuFileSave.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.mnuFileSave.Text = "&Save...";
			this.mnuFileSave.Click += new System.EventHandler(this.mnuFileSave_Click);
			// 
			// mnuFileSaveAll
			// 
			this.mnuFileSaveAll.Enabled = false;
			this.mnuFileSaveAll.Index = 4;
			this.mnuFileSaveAll.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftS;
			this.mnuFileSaveAll.Text = "Save A&ll...";
			this.mnuFileSaveAll.Click += new System.EventHandler(this.mnuFileSaveAll_Click);
			// 
			// mnuFileClose
			// 
			this.mnuFileClose.Index = 5;
			this.mnuFileClose.Shortcut = System.Windows.Forms.Shortcut.CtrlF4;
			this.mnuFileClose.Text = "&Close";
			this.mnuFileClose.Click += new System.EventHandler(this.mnuFileClose_Click);
			// 
			// menuFileSeparator
			// 
			this.menuFileSeparator.Index = 6;
			this.menuFileSeparator.Text = "-";
			// 
			// mnuFilePrint
			// 
			this.mnuFilePrint.Enabled = false;
			this.mnuFilePrint.Index = 7;
			this.mnuFilePrint.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
			this.mnuFilePrint.Text = "&Print...";
			this.mnuFilePrint.Click += new System.EventHandler(this.mnuFilePrint_Click);
			// 
			// mnuFilePrintAll
			// 
			this.mnuFilePrintAll.Enabled = false;
			this.mnuFilePrintAll.Index = 8;
			this.mnuFilePrintAll.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftP;
			this.mnuFilePrintAll.Text = "P&rint All...";
			this.mnuFilePrintAll.Click += new System.EventHandler(this.mnuFilePrintAll_Click);
			// 
			// mnuFilePrintPreview
			// 
			this.mnuFilePrintPreview.Enabled = false;
			this.mnuFilePrintPreview.Index = 9;
			this.mnuFilePrintPreview.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this.mnuFilePrintPreview.Text = "Print Pre&view...";
			this.mnuFilePrintPreview.Click += new System.EventHandler(this.mnuPrintPreview_Click);
			// 
			// menuFileSeparator2
			// 
			this.menuFileSeparator2.Index = 10;
			this.menuFileSeparator2.Text = "-";
			// 
			// mnuFileExit
			// 
			this.mnuFileExit.Index = 11;
			this.mnuFileExit.Shortcut = System.Windows.Forms.Shortcut.CtrlQ;
			this.mnuFileExit.Text = "E&xit";
			this.mnuFileExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// mnuEdit
			// 
			this.mnuEdit.Index = 1;
			this.mnuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.mnuEditCut,
				this.mnuEditCopy,
				this.mnuEditDelete,
				this.mnuEditUndo});
			this.mnuEdit.Text = "&Edit";
			this.mnuEdit.Popup += new System.EventHandler(this.mnuRightClick_Popup);
			// 
			// mnuEditCut
			// 
			this.mnuEditCut.Enabled = false;
			this.mnuEditCut.Index = 0;
			this.mnuEditCut.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			this.mnuEditCut.Text = "Cu&t";
			this.mnuEditCut.Click += new System.EventHandler(this.mnuCut_Click);
			// 
			// mnuEditCopy
			// 
			this.mnuEditCopy.Enabled = false;
			this.mnuEditCopy.Index = 1;
			this.mnuEditCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.mnuEditCopy.Text = "&Copy";
			this.mnuEditCopy.Click += new System.EventHandler(this.mnuCopy_Click);
			// 
			// mnuEditDelete
			// 
			this.mnuEditDelete.Enabled = false;
			this.mnuEditDelete.Index = 2;
			this.mnuEditDelete.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.mnuEditDelete.Text = "&Delete";
			this.mnuEditDelete.Click += new System.EventHandler(this.mnuDelete_Click);
			// 
			// mnuEditUndo
			// 
			this.mnuEditUndo.Enabled = false;
			this.mnuEditUndo.Index = 3;
			this.mnuEditUndo.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
			this.mnuEditUndo.Text = "&Undo";
			this.mnuEditUndo.Click += new System.EventHandler(this.mnuEditUndo_Click);
			// 
			// mnuAbout
			// 
			this.mnuAbout.Index = 2;
			this.mnuAbout.Text = "&About";
			this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.DefaultExt = "html";
			this.saveFileDialog1.Filter = "HTML files|*.htm*|All files|*.*";
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "HTML Files|*.htm*|All files|*.*";
			this.openFileDialog1.Multiselect = true;
			// 
			// lstFiles
			// 
			this.lstFiles.Dock = System.Windows.Forms.DockStyle.Left;
			this.lstFiles.Location = new System.Drawing.Point(0, 0);
			this.lstFiles.Name = "lstFiles";
			this.lstFiles.Size = new System.Drawing.Size(120, 420);
			this.lstFiles.TabIndex = 1;
			this.lstFiles.Visible = false;
			this.lstFiles.SelectedIndexChanged += new System.EventHandler(this.lstFiles_SelectedIndexChanged);
			// 
			// CodeReviewGUI
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(664, 430);
			this.Controls.Add(this.lstFiles);
			this.Controls.Add(this.axWebBrowser1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mnuMain;
			this.Name = "CodeReviewGUI";
			this.Text = "CodeReview";
			this.Load += new System.EventHandler(this.CodeReviewGUI_Load);
			this.Resize += new System.EventHandler(this.CodeReviewGUI_Resize);
			((System.ComponentModel.ISupportInitialize)(this.axWebBrowser1)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region Load Form

		private void CodeReviewGUI_Load(object sender, System.EventArgs e)
		{
			// mainDialog and diffAndHighlight dereference both engines, so they depend on this
			// handler having run.
			m_oHighlighter = new Highlighter();
			m_oDifference = new Difference();
			return;
		}

		#endregion

		#region diffAndHighlight

		/// <summary>
		/// Do the diff and highlight pass for the files, if need-be
		/// </summary>
		/// <returns><code>true</code> if this file should be added to the working set</returns>
		private bool diffAndHighlight(string fileName1,
									  string fileName2,
									  bool bForce)
		{
			// The language comes from the first file's name only; the second file is assumed to be
			// of the same kind.
			m_oHighlighter.Language = m_oHighlighter.GetLanguageFromFilename(fileName1);
			m_oHighlighter.Title = Path.GetFileName(fileName1);

			// An unrecognised language skips the file during directory scans, while single-file
			// reviews pass bForce true and highlight it anyway.
			if(m_oHighlighter.Language == "none" && bForce == false)
			{
				return false;
			}

			if(fileName2.Length == 0)
			{
				// Highlight-only mode: the reader is handed to the Highlighter and is not closed
				// here.
				m_oHighlighter.SourceTextReader = new StreamReader(fileName1, true);
			}
			else
			{
				using(StreamReader sr1 = new StreamReader(fileName1, true))
				using(StreamReader sr2 = new StreamReader(fileName2, true))
				{
					// Both readers stay open only for the diff. ApplyHighlighting below runs after
					// they are closed, working from the Difference assigned as its source.
					m_oDifference.ApplyDifference(sr1, sr2);
					m_oHighlighter.SourceDifference = m_oDifference;

					sr2.Close();
					sr1.Close();
				}
			}

			// The output is read by the caller from HighlightedText.
			m_oHighlighter.ApplyHighlighting();

			return true;
		}

		#endregion

		#region mainDialog

		/// <summary>
		/// Do the main dialog session, which gets the target files/directories and 
		/// other difference, highlighting, and presentation options
		/// </summary>
		/// <param name="bReviewDirectories"><code>true</code> iff we are reviewing directories</param>
		private void mainDialog(bool bReviewDirectories)
		{
			int nAdded = 0;
			// Index the first new item will get, selected at the end. With 3 items already listed
			// and 2 added, index 3 is selected.
			int nPreAdded = lstFiles.Items.Count;

			MainDialog oDlg = new MainDialog(bReviewDirectories);

			DialogResult dlgResult = oDlg.ShowDialog();
			using(new WaitCursorFix(this))
			{
				// On Cancel nothing is reconfigured or added.
				if(dlgResult == DialogResult.OK)
				{
					//
					// Configure our engines
					//
					
					m_oDifference.IgnoreCase		= oDlg.ignoreCase;
					m_oDifference.IgnoreWhiteSpace	= oDlg.ignoreWhiteSpace;

					m_oHighlighter.LineNumbers		= oDlg.showLineNumbers;
					m_oHighlighter.Statistics		= oDlg.showStatistics;
					m_oHighlighter.TabSize			= oDlg.tabSize;
					m_oHighlighter.Wrapping			= oDlg.wrapping;
					// When wrapping is None the previous column value is left untouched.
					if(oDlg.wrapping != Highlighter.WrapType.None)
					{
						m_oHighlighter.WrappingColumn = oDlg.wrapColumn;
					}
					m_oHighlighter.CSS				= oDlg.css;

					//
					// Now do the single/dir comparison
					//

					if(!bReviewDirectories)
					{
						//
						// Add the single file
						//
						diffAndHighlight(oDlg.file1, oDlg.file2, true);
						// With bForce true, diffAndHighlight never returns false, so its result is
						// not checked.
						addFileToList(	oDlg.file1, 
										m_oHighlighter.HighlightedText, 
										false);
						nAdded++;
					}
					else	// bReviewDirectories
					{
						//
						// Add the file-set
						//
						string[] afnFiles1 = System.IO.Directory.GetFiles(oDlg.file1);

						foreach(string filename1 in afnFiles1)
						{
							string filename2 = "";
							if(oDlg.file2.Length > 0)
							{
								// Counterparts are matched by identical file name; a missing one
								// leaves filename2 empty, which means highlight only.
								filename2=Path.Combine(oDlg.file2, Path.GetFileName(filename1));
								if(!File.Exists(filename2))
								{
									filename2 = "";
								}
							}

							if(diffAndHighlight(filename1, filename2, false))
							{
								// Add when there is no counterpart, when changed-only is off, or
								// when the diff found changes. Because the first test
								// short-circuits, stale line counts from an earlier diff are never
								// read for unpaired files. A paired file with 0 inserted and 0
								// deleted lines is skipped under changed-only.
								if(filename2.Length == 0 ||
									oDlg.changedOnly == false ||
									m_oDifference.NumDeletedLines > 0 ||
									m_oDifference.NumInsertedLines > 0)
								{
									addFileToList(	filename1, 
													m_oHighlighter.HighlightedText, 
													false);

									nAdded++;
								}
							}
						}
					}

					//
					// Report back only-if no new files were added
					//
					if(0 == nAdded)
					{
						MessageBox.Show(this,
										"No files were found to review!", 
										"Code Review", 
										MessageBoxButtons.OK, 
										MessageBoxIcon.Information);
					}
					else
					{
						// Setting SelectedIndex raises SelectedIndexChanged, which writes the page
						// into the browser.
						lstFiles.SelectedIndex = nPreAdded;
					}

					layoutControls();
				}
			}
		}

		#endregion

		#region refreshSelectedHTMLFile

		private void refreshSelectedHTMLFile()
		{
			using(new WaitCursorFix(this))
			{
			
				// Callers invoke this only while SelectedIndex is not -1.
				HTMLInfo hi = (HTMLInfo) m_aoHTMLInfo[lstFiles.SelectedIndex];
				
				// Reset so that mnuFilePrintAll can wait until document_onupdate records a
				// non-zero height for the new page.
				hi.scrollHeight		= 0;

				//
				// Write the stream to the browser
				//
				mshtml.IHTMLDocument2 oDoc2	= (mshtml.IHTMLDocument2) axWebBrowser1.Document;

				if(oDoc2 == null)
				{
					throw(new Exception("Internal error: Browser not finished navigating"));
				}

				// The HTML is written into the existing document instead of navigating, so the
				// browser always shows the text stored in HTMLInfo. That text includes any edits
				// captured earlier.
				oDoc2.clear();
				oDoc2.open("about:blank", null, null, true);
				oDoc2.writeln(hi.sHTML);
				oDoc2.close();

				mshtml.HTMLDocument oDoc = (mshtml.HTMLDocument) axWebBrowser1.Document;

				// A new hacker is made only when the browser hands back a different document
				// object. Otherwise the existing one is reused, with its handlers already attached.
				if(m_beh == null || m_beh.Document != oDoc)
				{
					if(m_beh != null)
					{
						m_beh.Dispose();
					}
					m_beh = new BrowserEventHacker(oDoc);

					// The context-menu handler replaces the browser's own menu, and the
					// property-change handler restores the saved scroll position.
					m_beh.oncontextmenu		+= new BrowserEventHacker.BrowserEvent(document_oncontextmenu);
					m_beh.onpropertychange	+= new BrowserEventHacker.BrowserEvent(document_onupdate);
				}

				layoutControls();
			}
		}

		#endregion

		#region document property changed event handler

		/// <summary>
		/// Save / restore the scroll information when either the doc view or selection changes
		/// </summary>
		internal void document_onupdate(mshtml.IHTMLEventObj e)
		{
			// Uses the list selection as the page index. It reapplies the saved scroll offsets to
			// the body and records scrollHeight; a non-zero height tells mnuFilePrintAll the page
			// has laid out.
			HTMLInfo hi	= (HTMLInfo) m_aoHTMLInfo[lstFiles.SelectedIndex];

			mshtml.IHTMLDocument2 oDoc2	= (mshtml.IHTMLDocument2) axWebBrowser1.Document;

			mshtml.IHTMLElement2 oEle2	= (mshtml.IHTMLElement2) oDoc2.body; 

			oEle2.scrollTop				= hi.scrollTop;
			oEle2.scrollLeft			= hi.scrollLeft;
			hi.scrollHeight				= oEle2.scrollHeight;
		}

		#endregion

		#region context menu event handler

		internal void document_oncontextmenu(mshtml.IHTMLEventObj e)
		{
			// Cancelling the event suppresses the browser's own context menu.
			e.returnValue = false;

			// Offsetting the event position by the browser's location places the menu relative to
			// the form.
			mnuRightClick.Show(	this,
								new System.Drawing.Point(e.x + axWebBrowser1.Left, 
														 e.y + axWebBrowser1.Top));

			return;
		}

		#endregion

		#region addFileToList method

		/// <summary>
		/// Adds to both collections in the same order so their indices stay aligned. Only
		/// mnuFileOpen_Click passes bSelect true; mainDialog selects its first new item itself.
		/// </summary>
		private void addFileToList(string sFileName, string sHTML, bool bSelect)
		{
			if(m_aoHTMLInfo == null)
			{
				m_aoHTMLInfo = new ArrayList();
			}

			m_aoHTMLInfo.Add(new HTMLInfo(sHTML));
			lstFiles.Items.Add(Path.GetFileName(sFileName));

			if(bSelect)
			{
				lstFiles.SelectedIndex = lstFiles.Items.Count - 1;
				layoutControls();
			}
		}

		#endregion

		#region saveFile method

		/// <summary>
		/// Saves the browser's live DOM rather than the stored HTMLInfo text, so edits made in the
		/// browser are included. It returns true only when the dialog was confirmed, which lets
		/// mnuFileSaveAll stop on Cancel.
		/// </summary>
		private bool saveAs()
		{
			using(new WaitCursorFix(this))
			{
				//
				// Get the current file name
				//
				mshtml.IHTMLDocument2 doc = (mshtml.IHTMLDocument2) axWebBrowser1.Document;
				mshtml.IHTMLDocument3 doc3 = (mshtml.IHTMLDocument3) doc;
				mshtml.IHTMLElementCollection eles = doc3.getElementsByTagName("html");
				mshtml.IHTMLElement eleHTML = (mshtml.IHTMLElement) eles.item(0, 0);

				// A title "Foo.cs" suggests "Foo.cs.html", and "page.HTML" is kept as is. "a.htm"
				// becomes "a.htm.html".
				if(Path.GetExtension(doc.title).ToLower() == ".html")
				{
					saveFileDialog1.FileName = doc.title;
				}
				else
				{
					saveFileDialog1.FileName = doc.title + ".html";
				}

				DialogResult saveResult = saveFileDialog1.ShowDialog();
				if(saveResult == DialogResult.OK)
				{
					// The second argument false overwrites an existing file.
					using(StreamWriter o = new StreamWriter(saveFileDialog1.FileName, false))
					{
						o.Write(eleHTML.outerHTML);
						o.Close();
					}
				}

				return (DialogResult.OK == saveResult);
			}
		}

		#endregion

		#region Copy To Clipboard method

		/// <summary>
		/// Builds the clipboard HTML format, a header of byte offsets followed by the fragment.
		/// Plain text is stored as a second format.
		/// </summary>
		private static void CopyHtmlToClipBoard(string html, string text)
		{
			Encoding enc = Encoding.UTF8;

			String header = "Version:0.9\r\n"
						  + "StartHTML:{0:000000}\r\n"
						  + "EndHTML:{1:000000}\r\n"
						  + "StartFragment:{2:000000}\r\n"
						  + "EndFragment:{3:000000}\r\n";
			String startFragment	= "<!--StartFragment-->";
			String endFragment		= "<!--EndFragment-->";

			// Offsets are always six zero-padded digits, so measuring the header with zeros gives
			// its final length. The header is 89 bytes and the start marker is 20, so StartHTML=89
			// and StartFragment=109. A 100-byte html gives EndFragment=209 and EndHTML=227.
			int headerByteCount		= enc.GetByteCount(String.Format(header, 0, 0, 0, 0));
			int startFragByteCount	= enc.GetByteCount(startFragment);
			int htmlByteCount		= enc.GetByteCount(html);
			int endFragByteCount	= enc.GetByteCount(endFragment);

			string data = String.Format(header, 
										headerByteCount,
										headerByteCount
											+ startFragByteCount + htmlByteCount + endFragByteCount,
										headerByteCount + startFragByteCount,
										headerByteCount + startFragByteCount + htmlByteCount)
							+ startFragment + html + endFragment;

			DataObject dataObject = new DataObject();

			dataObject.SetData(DataFormats.Text, text);
			// The HTML format is supplied as UTF-8 bytes because its offsets count bytes, not
			// characters.
			dataObject.SetData(DataFormats.Html, 
								new MemoryStream(enc.GetBytes(data)));

			// true keeps the data on the clipboard after the application exits.
			Clipboard.SetDataObject(dataObject, true);
		}

		#endregion

		#region layoutControls method

		/// <summary>
		/// Zero pages show only the base title, with the list, browser and editing commands hidden
		/// or disabled. One page fills the client area with the browser. Two or more show the list
		/// at the left with the browser beside it, and enable Save All and Print All.
		/// </summary>
		private void layoutControls()
		{
			bool bBrowserEnabled	= false;
			bool bBrowserVisible	= false;
			bool bListVisible		= false;

			if(m_aoHTMLInfo == null ||
				m_aoHTMLInfo.Count == 0)
			{
				Text = "CodeReview";
			}
			else if(m_aoHTMLInfo.Count == 1)
			{
				bBrowserEnabled			= true;
				bBrowserVisible			= true;

				axWebBrowser1.Visible	= true;

				axWebBrowser1.Dock		= DockStyle.Fill;
				Text					= "CodeReview - " + lstFiles.Text;
			}
			else
			{
				bListVisible			= true;
				bBrowserEnabled			= true;
				bBrowserVisible			= true;

				axWebBrowser1.Dock		= DockStyle.None;
				axWebBrowser1.Top		= lstFiles.Top;
				axWebBrowser1.Left		= lstFiles.Right + 5;
				// With a client width of 664 and a list width of 120, the browser starts at x=125
				// and is 539 wide.
				axWebBrowser1.Width		= ClientSize.Width-lstFiles.Width - 5;
				axWebBrowser1.Height	= ClientSize.Height - 5;

				Text					= "CodeReview - " + lstFiles.Text;
			}

			lstFiles.Visible			= bListVisible;
			axWebBrowser1.Visible		= bBrowserVisible;

			mnuEditCopy.Enabled			= bBrowserEnabled;
			mnuEditCut.Enabled			= bBrowserEnabled;
			mnuEditDelete.Enabled		= bBrowserEnabled;
			mnuEditUndo.Enabled			= bBrowserEnabled;

			mnuFileSave.Enabled			= bBrowserEnabled;
			mnuFilePrint.Enabled		= bBrowserEnabled;
			mnuFilePrintPreview.Enabled	= bBrowserEnabled;

			mnuRightClickCopy.Enabled	= bBrowserEnabled;
			mnuRightClickDelete.Enabled	= bBrowserEnabled;
			mnuRightClickCut.Enabled	= bBrowserEnabled;

			mnuFileClose.Enabled		= bBrowserEnabled;

			mnuFileSaveAll.Enabled		= bListVisible;
			mnuFilePrintAll.Enabled		= bListVisible;
		}

		#endregion

		#region CodeReviewGUI_Resize event handler

		private void CodeReviewGUI_Resize(object sender, System.EventArgs e)
		{
			// Needed because in multi-page mode the browser is sized by hand rather than docked.
			layoutControls();
		}

		#endregion

		#region lstFiles changed event handler

		private void lstFiles_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			using(new WaitCursorFix(this))
			{
				// Before switching, the outgoing page's live HTML and scroll offsets are copied
				// into its HTMLInfo so edits survive. This happens only when the document title
				// still matches the name recorded at selection.
				if(m_nCurFile>=0)
				{
					mshtml.IHTMLDocument2 oDoc2	= (mshtml.IHTMLDocument2) axWebBrowser1.Document;
					mshtml.IHTMLDocument3 oDoc3 = (mshtml.IHTMLDocument3) oDoc2;

					mshtml.IHTMLElementCollection oEles = oDoc3.getElementsByTagName("html");
					mshtml.IHTMLElement oEle = (mshtml.IHTMLElement) oEles.item(0,0);

					if(oDoc2.title == m_sCurFileName)
					{
						HTMLInfo hi	= (HTMLInfo) m_aoHTMLInfo[m_nCurFile];
					
						hi.sHTML				= oEle.outerHTML;

						mshtml.IHTMLElement2 oEle2	= (mshtml.IHTMLElement2) oDoc2.body; 

						hi.scrollTop			= oEle2.scrollTop;
						hi.scrollLeft			= oEle2.scrollLeft;
					}
				}
	
				// -1 means the selection was cleared, so the controls are only re-laid out.
				if(lstFiles.SelectedIndex != -1)
				{
					refreshSelectedHTMLFile();
				}
				else
				{
					layoutControls();
				}

				// Updated last so the save-back step above still sees the previous page.
				m_nCurFile		= lstFiles.SelectedIndex;
				m_sCurFileName	= (string) lstFiles.SelectedItem;
			}
		}

		#endregion

		#region mnuCopy_Click event handler

		private void mnuCopy_Click(object sender, System.EventArgs e)
		{
			using(new WaitCursorFix(this))
			{
				mshtml.IHTMLDocument2 oDoc2 = (mshtml.IHTMLDocument2) axWebBrowser1.Document;
				mshtml.IHTMLDocument3 oDoc3 = (mshtml.IHTMLDocument3) oDoc2;

				// Without a text selection the whole document is copied.
				if(oDoc2.selection.type.ToUpper() != "TEXT")
				{
					// Just copy the outerHTML because it is the right thing to do
					mshtml.IHTMLElementCollection oEles = oDoc3.getElementsByTagName("html");
					mshtml.IHTMLElement oEle = (mshtml.IHTMLElement) oEles.item(0,0);
					
					CopyHtmlToClipBoard(oEle.outerHTML, oEle.outerText);
				}
				else
				{
					// Create our own header and trailer and copy the sucka

					mshtml.IHTMLElementCollection oEles = oDoc3.getElementsByTagName("head");
					mshtml.IHTMLElement oEleHead = (mshtml.IHTMLElement) oEles.item(0,0);

					mshtml.IHTMLTxtRange oTxtRange	= getSelection();
					
					StringBuilder oHTML				= new StringBuilder();
					oHTML.Append("<html>");
					oHTML.Append(oEleHead.outerHTML);
					oHTML.Append("<body><pre>");
					oHTML.Append(oTxtRange.htmlText);
					oHTML.Append("</pre></body>");

					CopyHtmlToClipBoard(oHTML.ToString(), oTxtRange.text);
				}
			}
		}

		#endregion

		#region mnuPrint_Click event handler

		private void mnuFilePrint_Click(object sender, System.EventArgs e)
		{
			object oNull = null;
			// The browser's own print command runs on the page currently displayed.
			axWebBrowser1.ExecWB(OLECMDID.OLECMDID_PRINT, 
								 OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT, 
								 ref oNull,
								 ref oNull);
			return;
		}

		#endregion

		#region mnuPrintPreview_Click event handler

		private void mnuPrintPreview_Click(object sender, System.EventArgs e)
		{
			object oNull = null;
			axWebBrowser1.ExecWB(OLECMDID.OLECMDID_PRINTPREVIEW, 
								 OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT, 
								 ref oNull,
								 ref oNull);
			return;
		}

		#endregion

		#region getSelection helper method

		private mshtml.IHTMLTxtRange getSelection()
		{
			mshtml.IHTMLDocument2 oDoc2 = (mshtml.IHTMLDocument2) axWebBrowser1.Document;

			// Returns the current selection as a text range; mnuCopy_Click calls this only for
			// text selections.
			return (mshtml.IHTMLTxtRange) oDoc2.selection.createRange();
		}

		#endregion

		#region mnuDelete_Click event handler

		private void mnuDelete_Click(object sender, System.EventArgs e)
		{
			// The selection is scrolled into view before the browser's delete command removes it
			// from the live document; such edits are kept when the selection changes.
			getSelection().scrollIntoView(true);
			object oNull = null;
			axWebBrowser1.ExecWB(OLECMDID.OLECMDID_DELETE, 
									OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT,
									ref oNull,
									ref oNull);
			return;
		}

		#endregion

		#region mnuEditUndo_Click event handler

		private void mnuEditUndo_Click(object sender, System.EventArgs e)
		{
			object oNull = null;
			axWebBrowser1.ExecWB(OLECMDID.OLECMDID_UNDO, 
									OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT,
									ref oNull,
									ref oNull);
			return;
		}

		#endregion

		#region mnuRightClick_Popup event handler

		private void mnuRightClick_Popup(object sender, System.EventArgs e)
		{
			// Shared by the context menu and the Edit menu. Cut and Delete are enabled only for a
			// text selection, while Copy keeps the state layoutControls gave it.
			mshtml.IHTMLDocument2 oDoc2 = (mshtml.IHTMLDocument2) axWebBrowser1.Document;
			
			if(oDoc2 != null)
			{
				mnuRightClickDelete.Enabled	= (oDoc2.selection.type.ToUpper() == "TEXT");
				mnuRightClickCut.Enabled	= mnuRightClickDelete.Enabled;
				mnuEditCut.Enabled			= mnuRightClickDelete.Enabled;
				mnuEditDelete.Enabled		= mnuRightClickDelete.Enabled;
			}
			return;
		}

		#endregion

		#region mnuExit_Click event handler

		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		#endregion

		#region mnuAbout_Click event handler

		private void mnuAbout_Click(object sender, System.EventArgs e)
		{
			AboutDialog oDlg = new AboutDialog();
			oDlg.ShowDialog();
		}

		#endregion

		#region mnuFileOpen_Click event handler

		private void mnuFileOpen_Click(object sender, System.EventArgs e)
		{
			if(openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				using(new WaitCursorFix(this))
				{		
					foreach(String fileName in openFileDialog1.FileNames)
					{
						String html;
						using(StreamReader sr = new StreamReader(fileName, true))
						{
							html = sr.ReadToEnd();
						}

						String itemName	= Path.GetFileNameWithoutExtension(fileName);

						addFileToList(itemName, html, true);
					}
				}
			}
			return;
		}

		#endregion

		#region mnuFileClose_Click event handler

		private void mnuFileClose_Click(object sender, System.EventArgs e)
		{
			if(m_nCurFile >= 0)
			{
				// m_nCurFile is cleared first so any SelectedIndexChanged raised by the removal
				// does not save back into a shifted index. Closing index 2 of 3 selects index 1,
				// and closing the only page leaves no selection.
				int nCurFile	= m_nCurFile;

				m_nCurFile		= -1;
				m_sCurFileName	= "";

				m_aoHTMLInfo.RemoveAt(nCurFile);
				lstFiles.Items.RemoveAt(nCurFile);

				if(nCurFile >= lstFiles.Items.Count)
				{
					nCurFile = lstFiles.Items.Count-1;
				}

				if(nCurFile >= 0)
				{
					lstFiles.SelectedIndex = nCurFile;
				}
			}
			return;
		}

		#endregion

		#region mnuFilePrintAll_Click event handler

		private void mnuFilePrintAll_Click(object sender, System.EventArgs e)
		{
			// Each page is selected in turn, which renders it, and messages are pumped until
			// document_onupdate reports a non-zero scrollHeight. Page setup is prompted once
			// before the first page; every page prints without a prompt, and the original
			// selection is restored afterwards.
			using(new WaitCursorFix(this, true))
			{
				int nSelection = lstFiles.SelectedIndex;

				for(int n=0; n<m_aoHTMLInfo.Count; n++)
				{
					lstFiles.SelectedIndex	= n;

					HTMLInfo oHTM = (HTMLInfo) m_aoHTMLInfo[lstFiles.SelectedIndex];

					do
					{
						Thread.Sleep(0);
						Application.DoEvents();
					}
					while(oHTM.scrollHeight == 0);

					object oNull			= null;
					// The input argument is a boxed short holding the no-prompt option.
					object oDontPromptUser	= (short) OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER;

					if(n==0)
					{
						axWebBrowser1.ExecWB(OLECMDID.OLECMDID_PAGESETUP, 
											 OLECMDEXECOPT.OLECMDEXECOPT_PROMPTUSER, 
											 ref oNull,
											 ref oNull);
					}

					axWebBrowser1.ExecWB(OLECMDID.OLECMDID_PRINT, 
										 OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, 
										 ref oDontPromptUser,
										 ref oNull);
				}

				lstFiles.SelectedIndex	= nSelection;
			}
		}

		#endregion

		#region mnuFileSaveAll_Click event handler

		private void mnuFileSaveAll_Click(object sender, System.EventArgs e)
		{
			int nSelection = lstFiles.SelectedIndex;
			bool bContinue = true;

			// Each page is selected first so saveAs reads that page from the browser. The loop
			// stops when a save dialog is cancelled.
			for(int n=0; n<m_aoHTMLInfo.Count && bContinue != false; n++)
			{
				lstFiles.SelectedIndex	= n;

				bContinue				= saveAs();
			}

			lstFiles.SelectedIndex	= nSelection;
			return;
		}

		#endregion

		#region mnuFileSave_Click event handler

		private void mnuFileSave_Click(object sender, System.EventArgs e)
		{
			saveAs();
		}

		#endregion

		#region mnuCut_Click event handler

		private void mnuCut_Click(object sender, System.EventArgs e)
		{
			// Copy must run before delete, or the selection would already be gone.
			mnuCopy_Click(sender, e);
			mnuDelete_Click(sender, e);
			return;
		}

		#endregion

		#region mnuFileReviewFiles_Click event handler

		private void mnuFileReviewFiles_Click(object sender, System.EventArgs e)
		{
			mainDialog(false);
			return;
		}

		#endregion

		#region mnuFileReviewDirectories_Click event handler

		private void mnuFileReviewDirectories_Click(object sender, System.EventArgs e)
		{
			mainDialog(true);
			return;
		}

		#endregion

		#region Boilerplate method

		#region Main method

		/// <summary>
		/// The ActiveX browser and the clipboard need a single-threaded apartment.
		/// </summary>
		[STAThreadAttribute()]
		private static void Main() 
		{
			// Registered before Run so exceptions on the UI thread and elsewhere end in a message
			// box.
			Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException); 

			try
			{
				Application.EnableVisualStyles();
				Application.Run(new CodeReviewGUI());
			}
			catch(Exception e)
			{
				MessageBox.Show(e.ToString());
			}
		}

		#endregion

		#region Application_ThreadException method

		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			MessageBox.Show(e.Exception.ToString());
		}

		#endregion

		#region CurrentDomain_UnhandledException method

		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			MessageBox.Show(e.ExceptionObject.ToString());
		}

		#endregion
		#endregion
	}

	#endregion
}
