/*
 * Tests CodeReviewGUI, MainDialog, BrowserEventHacker and WaitCursorFix by running them on an STA
 * thread of their own and clicking private menu items and buttons found through reflection. A
 * modal dialog blocks the code that opened it, so a Windows Forms timer on that thread polls for a
 * new visible modal form and hands it the next queued step. Steps must therefore be queued with
 * Answer before the click that opens their dialog, in the order the dialogs open. Pages are read
 * back as the markup of the document's html element. Errors from the thread or from a step are
 * rethrown on the test thread, and unused steps fail the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using LanraRel.CodeReview;
using Xunit;

namespace LanraRel.CodeReview.Tests
{
	// Drives CodeReviewGUI through its menu handlers on an STA thread of its own, as the program
	// runs. Each modal dialog that opens is handed, in order, to the next answering step.
	public class GuiTests : TempFiles
	{
		/// <summary>
		/// Each step is taken once, by the next dialog found.
		/// </summary>
		Queue<Action<Form>> m_oSteps = new Queue<Action<Form>>();
		/// <summary>
		/// Dialogs whose step is still pending. Without this list, a later tick would give the same
		/// dialog a second step.
		/// </summary>
		List<Form> m_oAnswered = new List<Form>();
		/// <summary>
		/// Set on the UI thread and read only after Join has returned.
		/// </summary>
		Exception m_oStepError;

		void OnUiThread(Action oAction)
		{
			Exception oError = null;
			Thread oThread = new Thread(() =>
			{
				// This timer ticks through the message loop of the thread that created it. The
				// loop run by ShowDialog keeps pumping it, so it still fires while a dialog blocks
				// oAction.
				System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer();
				oTimer.Interval = 50;
				oTimer.Tick += delegate { AnswerDialog(); };
				oTimer.Start();
				try { oAction(); }
				catch (Exception e) { oError = e; }
				oTimer.Dispose();
			});
			oThread.SetApartmentState(ApartmentState.STA);
			// A background thread that hangs cannot keep the test process alive after the
			// two-minute wait fails.
			oThread.IsBackground = true;
			oThread.Start();
			Assert.True(oThread.Join(TimeSpan.FromMinutes(2)), "The GUI did not finish; a dialog may be waiting for an answer.");
			// An error from the action itself is reported first; a step error is reported only
			// when the action finished without one.
			if (oError == null)
				oError = m_oStepError;
			// ExceptionDispatchInfo rethrows with the original stack trace instead of the one from
			// this frame.
			if (oError != null)
				ExceptionDispatchInfo.Capture(oError).Throw();
			// A step left in the queue means a dialog the test expected never opened.
			Assert.Empty(m_oSteps);
		}

		void AnswerDialog()
		{
			// Picks the last modal, visible form that is not yet answered. When none is shown or
			// no step is queued, this tick does nothing and the next one tries again.
			Form oDialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !m_oAnswered.Contains(f));
			if (oDialog == null || m_oSteps.Count == 0)
				return;
			m_oAnswered.Add(oDialog);
			Action<Form> oStep = m_oSteps.Dequeue();
			// The step is posted to run after the Tick handler returns. Clicking a button that
			// closes or opens a dialog then runs in the dialog's own message loop, not nested
			// inside the timer callback.
			oDialog.BeginInvoke(new MethodInvoker(() =>
			{
				try { oStep(oDialog); }
				catch (Exception e) { m_oStepError = e; oDialog.Close(); }
				// The step has closed the dialog, whose object may be shown again.
				m_oAnswered.Remove(oDialog);
			}));
		}

		void Answer(params Action<Form>[] aoSteps)
		{
			foreach (Action<Form> oStep in aoSteps)
				m_oSteps.Enqueue(oStep);
		}

		void RunGui(Action<CodeReviewGUI> oAction)
		{
			OnUiThread(() =>
			{
				using (CodeReviewGUI oForm = new CodeReviewGUI())
				{
					oForm.Show();
					// Lets the new form process its pending messages before the test clicks
					// anything. The document posts its layout only once the window has a handle.
					Pump();
					oAction(oForm);
				}
			});
		}

		static void Pump()
		{
			// About 100 ms of message processing, so posted work such as the document's layout and
			// onpropertychange runs before the test reads the page.
			for (int n = 0; n < 5; n++)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		static T Get<T>(object o, string sField)
		{
			// Walks the base types, because GetField does not return private fields that a base
			// class declares.
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo oField = t.GetField(sField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (oField != null)
					return (T) oField.GetValue(o);
			}
			throw new MissingFieldException(o.GetType().Name, sField);
		}

		static void Click(Form oForm, string sMenuItem)
		{
			Get<MenuItem>(oForm, sMenuItem).PerformClick();
			Pump();
		}

		static void Raise(Control oControl, string sMethod, EventArgs e)
		{
			// Invokes the protected OnX method of Control, so the event is raised as user input
			// would raise it.
			typeof(Control).GetMethod(sMethod, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(oControl, new object[] { e });
		}

		static ListBox List(CodeReviewGUI oForm)
		{
			return Get<ListBox>(oForm, "lstFiles");
		}

		static TextBox View(CodeReviewGUI oForm)
		{
			// The browser control's only child is its read-only text box, which shows the page
			// markup.
			return (TextBox) Get<Control>(oForm, "axWebBrowser1").Controls[0];
		}

		// The html element of the shown page, as the program reads it back.
		static string Page(CodeReviewGUI oForm)
		{
			mshtml.IHTMLDocument3 oDoc = (mshtml.IHTMLDocument3) Get<AxSHDocVw.AxWebBrowser>(oForm, "axWebBrowser1").Document;
			// item(0, 0) gives the one html element, and its outerHTML runs from <html> to
			// </html>, or is empty if there is none.
			return ((mshtml.IHTMLElement) oDoc.getElementsByTagName("html").item(0, 0)).outerHTML;
		}

		static void Select(CodeReviewGUI oForm, string sText)
		{
			TextBox oView = View(oForm);
			// Selects the first occurrence of sText in the shown markup; the document takes that
			// selection as its own.
			oView.Select(oView.Text.IndexOf(sText), sText.Length);
		}

		// Fills the review dialog with plain options, lets oOptions change them, and accepts it.
		static Action<Form> Review(string sFile1, string sFile2, Action<MainDialog> oOptions = null)
		{
			// Sets every option, because the dialog remembers settings from earlier reviews (see
			// the last test) and results would otherwise depend on test order.
			return f =>
			{
				Get<TextBox>(f, "txtFile1").Text = sFile1;
				Get<TextBox>(f, "txtFile2").Text = sFile2;
				Get<CheckBox>(f, "chkCaseSensitive").Checked = true;
				Get<CheckBox>(f, "chkIgnoreWhiteSpace").Checked = false;
				Get<CheckBox>(f, "chkLineNumbers").Checked = false;
				Get<CheckBox>(f, "chkStatistics").Checked = false;
				Get<CheckBox>(f, "chkChangedOnly").Checked = true;
				Get<ComboBox>(f, "ddlStyle").SelectedIndex = 0;
				Get<ComboBox>(f, "ddlWrap").SelectedIndex = 0;
				Get<TextBox>(f, "txtTabs").Text = "3";
				if (oOptions != null)
					oOptions((MainDialog) f);
				Get<Button>(f, "btnOk").PerformClick();
			};
		}

		// Answers an open or save dialog with these files.
		static Action<Form> Choose(params string[] asPaths)
		{
			return f =>
			{
				// The file name goes into the dialog's editable combo box. Several files are
				// written quoted and space separated.
				f.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text =
					asPaths.Length == 1 ? asPaths[0] : "\"" + String.Join("\" \"", asPaths) + "\"";
				f.Controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
			};
		}

		string Html(string sTitle, string sBody)
		{
			// Writes a minimal saved review named, for example, "a.cs.html" whose title is a.cs.
			return Write(sTitle + ".html", "<html><head><title>" + sTitle + "</title></head><body><pre>" + sBody + "</pre></body></html>");
		}

		// Opens two saved reviews, a.cs and b.cs, through File > Open.
		void OpenTwo(CodeReviewGUI oForm)
		{
			Answer(Choose(Html("a.cs", "Alpha"), Html("b.cs", "Beta")));
			Click(oForm, "mnuFileOpen");
		}

		[Fact]
		public void ReviewFilesShowsTheDiffOrTheFileWithTheChosenOptions()
		{
			string s1 = Write("v1.cs", "class Foo\n{\n\tint  A;\n}\n");
			string s2 = Write("v2.cs", "class FOO\n{\n\tint A;\n\tint b;\n}\n");
			string sCss = Write("my.css", "pre { color: red; }");
			RunGui(f =>
			{
				Answer(Review(s1, s2, d =>
				{
					Get<CheckBox>(d, "chkCaseSensitive").Checked = false;
					Get<CheckBox>(d, "chkIgnoreWhiteSpace").Checked = true;
					Get<CheckBox>(d, "chkLineNumbers").Checked = true;
					Get<CheckBox>(d, "chkStatistics").Checked = true;
					Get<ComboBox>(d, "ddlStyle").SelectedIndex = 1;
					Get<TextBox>(d, "txtTabs").Text = "4";
				}));
				Click(f, "mnuFileReviewFiles");
				Assert.Equal("CodeReview - v1.cs", f.Text);
				string sPage = Page(f);
				Assert.Contains("<span class=\"normal\">1:</span><span class=\"keywd\">class</span> FOO\n", sPage);
				Assert.Contains("<span class=\"normal\">3:</span>    <span class=\"keywd\">int</span> A", sPage);
				Assert.Contains("<span class=\"insert\"><span class=\"normal\">4:</span>    <span class=\"keywd\">int</span> b", sPage);
				Assert.Contains("<tr><td>Inserted lines: </td><td>1</td></tr>", sPage);
				Assert.Contains(".pre     { font-variant: small-caps; }", sPage);

				// An empty second file shows file 1 alone. Style 3 asks for a stylesheet file,
				// answered by Choose(sCss), and wrap 1 cuts lines at column 8.
				Answer(Review(s1, "", d =>
				{
					Get<ComboBox>(d, "ddlStyle").SelectedIndex = 3;
					Get<ComboBox>(d, "ddlWrap").SelectedIndex = 1;
					Get<TextBox>(d, "txtWrapColumn").Text = "8";
					Get<CheckBox>(d, "chkStatistics").Checked = true;
				}), Choose(sCss));
				Click(f, "mnuFileReviewFiles");
				sPage = Page(f);
				Assert.Contains("pre { color: red; }", sPage);
				Assert.Contains("<pre><span class=\"keywd\">class</span> F\n", sPage);
				Assert.DoesNotContain("class=\"insert\"", sPage);
				Assert.Contains("<p>Number of lines: 5</p>", sPage);
				// Each review adds an entry named after the first file, so v1.cs appears twice.
				Assert.Equal(new object[] { "v1.cs", "v1.cs" }, List(f).Items.Cast<object>().ToArray());

				// Empty number boxes give the dialog's first values, tab size 3 and column 80.
				Answer(Review(s1, "", d =>
				{
					Get<ComboBox>(d, "ddlWrap").SelectedIndex = 2;
					Get<TextBox>(d, "txtWrapColumn").Text = "";
					Get<TextBox>(d, "txtTabs").Text = "";
				}));
				Click(f, "mnuFileReviewFiles");
				// Wrap 2 with the default column; the tab becomes three spaces, and the two spaces
				// are kept since white space is not ignored.
				Assert.Contains("\n   <span class=\"keywd\">int</span>  A", Page(f));
			});
		}

		[Fact]
		public void ReviewDirectoriesListsEachFileOfAKnownLanguage()
		{
			Write("old/same.cs", "int a;\n");
			Write("old/changed.cs", "int a;\n");
			Write("old/only.java", "int a;\n");
			Write("old/notes.txt", "text\n");
			Write("new/same.cs", "int a;\n");
			Write("new/changed.cs", "int b;\n");
			Write("none/notes.txt", "text\n");
			string sOld = Path.Combine(Dir, "old"), sNew = Path.Combine(Dir, "new");
			string sMessage = null;
			RunGui(f =>
			{
				Answer(Review(sOld, sNew));
				Click(f, "mnuFileReviewDirectories");
				// With only changed files asked for, same.cs is left out, and notes.txt has no
				// known language. only.java exists only in the old folder and is still listed.
				Assert.Equal(new[] { "changed.cs", "only.java" }, List(f).Items.Cast<string>().OrderBy(s => s).ToArray());
				List(f).SelectedItem = "only.java";
				Pump();
				Assert.DoesNotContain("class=\"delete\"", Page(f));

				Answer(Review(sOld, sNew, d => Get<CheckBox>(d, "chkChangedOnly").Checked = false));
				Click(f, "mnuFileReviewDirectories");
				// Entries add to the list: the 2 earlier ones plus same.cs, changed.cs and
				// only.java make 5.
				Assert.Equal(5, List(f).Items.Count);

				// A folder with no file of a known language gives a message box, whose text is
				// read from its msgbox_text field. The list keeps its 5 entries.
				Answer(Review(Path.Combine(Dir, "none"), ""), m => { sMessage = Get<string>(m, "msgbox_text"); m.Close(); });
				Click(f, "mnuFileReviewDirectories");
				Assert.Equal(5, List(f).Items.Count);
			});
			Assert.Equal("No files were found to review!", sMessage);
		}

		[Fact]
		public void OpenAddsSavedReviewsAndShowsTheLast()
		{
			RunGui(f =>
			{
				OpenTwo(f);
				Assert.Equal(new object[] { "a.cs", "b.cs" }, List(f).Items.Cast<object>().ToArray());
				Assert.True(List(f).Visible);
				Assert.Contains("<pre>Beta</pre>", Page(f));
				Assert.Equal("CodeReview - b.cs", f.Text);
			});
		}

		[Fact]
		public void ChoosingAnEntryShowsItAndKeepsItsDeletes()
		{
			RunGui(f =>
			{
				OpenTwo(f);
				List(f).SelectedIndex = 0;
				Pump();
				Assert.Contains("<pre>Alpha</pre>", Page(f));
				// Deleting "pha" leaves "Al". Switching to b.cs and back shows that each entry
				// keeps its edited page.
				Select(f, "pha");
				Click(f, "mnuEditDelete");
				List(f).SelectedIndex = 1;
				Pump();
				Assert.Contains("<pre>Beta</pre>", Page(f));
				List(f).SelectedIndex = 0;
				Pump();
				Assert.Contains("<pre>Al</pre>", Page(f));
			});
		}

		[Fact]
		public void SaveAndSaveAllWriteEachPage()
		{
			string sOne = Path.Combine(Dir, "one.html"), sA = Path.Combine(Dir, "a-out.html"), sB = Path.Combine(Dir, "b-out.html");
			string sDefaultName = null;
			RunGui(f =>
			{
				OpenTwo(f);
				// Captures the file name the save dialog proposes: the title plus ".html".
				Answer(d => { sDefaultName = d.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text; Choose(sOne)(d); });
				Click(f, "mnuFileSave");
				Assert.Equal(Page(f), File.ReadAllText(sOne));

				// Save All asks once per entry, in list order.
				Answer(Choose(sA), Choose(sB));
				Click(f, "mnuFileSaveAll");
			});
			Assert.Equal("b.cs.html", sDefaultName);
			// An unedited page is saved as exactly the markup it was opened from.
			Assert.Equal("<html><head><title>a.cs</title></head><body><pre>Alpha</pre></body></html>", File.ReadAllText(sA));
			Assert.Contains("<pre>Beta</pre>", File.ReadAllText(sB));
		}

		[Fact]
		public void CloseRemovesTheEntryAndTheMenusFollow()
		{
			RunGui(f =>
			{
				OpenTwo(f);
				Click(f, "mnuFileClose");
				Assert.Equal(new object[] { "a.cs" }, List(f).Items.Cast<object>().ToArray());
				Assert.Equal("CodeReview - a.cs", f.Text);
				// With one entry left the list is hidden and Save All is off, but Save stays on.
				// With none, Save is off and the browser is hidden.
				Assert.False(List(f).Visible);
				Assert.False(Get<MenuItem>(f, "mnuFileSaveAll").Enabled);
				Assert.True(Get<MenuItem>(f, "mnuFileSave").Enabled);

				Click(f, "mnuFileClose");
				Assert.Empty(List(f).Items);
				Assert.Equal("CodeReview", f.Text);
				Assert.False(Get<MenuItem>(f, "mnuFileSave").Enabled);
				Assert.False(Get<Control>(f, "axWebBrowser1").Visible);
			});
		}

		[Fact]
		public void PrintingReachesTheBrowserForTheRightPage()
		{
			StringWriter oOut = new StringWriter();
			TextWriter oOld = Console.Out;
			// The document prints each print command and the page title on standard output, so the
			// output records which page each command reached.
			Console.SetOut(oOut);
			try
			{
				RunGui(f =>
				{
					OpenTwo(f);
					Click(f, "mnuFilePrint");
					Click(f, "mnuFilePrintPreview");
					Click(f, "mnuFilePrintAll");
					Assert.Equal("b.cs", List(f).SelectedItem);
				});
			}
			finally { Console.SetOut(oOld); }
			Assert.Equal("OLECMDID_PRINT: b.cs\nOLECMDID_PRINTPREVIEW: b.cs\nOLECMDID_PAGESETUP: a.cs\nOLECMDID_PRINT: a.cs\nOLECMDID_PRINT: b.cs\n",
				oOut.ToString().Replace("\r", ""));
		}

		// The markup between the StartFragment and EndFragment offsets of the clipboard's HTML.
		static string ClipboardFragment()
		{
			// The header's StartFragment and EndFragment numbers count bytes. Using them as
			// character indexes holds while the text is ASCII, as it is here.
			string sData = new StreamReader((Stream) Clipboard.GetDataObject().GetData(DataFormats.Html)).ReadToEnd();
			int nStart = int.Parse(Regex.Match(sData, @"StartFragment:(\d+)").Groups[1].Value);
			return sData.Substring(nStart, int.Parse(Regex.Match(sData, @"EndFragment:(\d+)").Groups[1].Value) - nStart);
		}

		[Fact]
		public void EditMenuAndRightClickActOnThePage()
		{
			RunGui(f =>
			{
				OpenTwo(f);
				Click(f, "mnuEditCopy");
				// Copy with nothing selected copies the whole page. Its plain text is the page's
				// text with tags removed.
				Assert.Equal("<html><head><title>b.cs</title></head><body><pre>Beta</pre></body></html>", ClipboardFragment());
				Assert.Equal("b.csBeta", Clipboard.GetDataObject().GetData(DataFormats.Text));

				Select(f, "et");
				Click(f, "mnuEditCut");
				Assert.Equal("<html><head><title>b.cs</title></head><body><pre>et</pre></body>", ClipboardFragment());
				Assert.Contains("<pre>Ba</pre>", Page(f));
				// Undo brings back the markup from before the last delete, so "Beta" returns.
				Click(f, "mnuEditUndo");
				Assert.Contains("<pre>Beta</pre>", Page(f));

				ContextMenu oMenu = Get<ContextMenu>(f, "mnuRightClick");
				bool bDeleteEnabled = false;
				int nPopups = 0;
				// Records whether Delete is enabled as the menu opens, then posts its closing. An
				// open context menu runs its own loop and would otherwise block the test.
				oMenu.Popup += delegate
				{
					nPopups++;
					bDeleteEnabled = Get<MenuItem>(f, "mnuRightClickDelete").Enabled;
					f.BeginInvoke(new MethodInvoker(() => typeof(ContextMenu).GetMethod("Hide", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(oMenu, null)));
				};
				Select(f, "Beta");
				// A right-button MouseUp on the text box raises the document's oncontextmenu,
				// which the program answers by showing mnuRightClick over the form.
				Raise(View(f), "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 30, 40, 0));
				Assert.True(bDeleteEnabled);
				Assert.Equal(1, nPopups);
				Assert.Equal(f, oMenu.SourceControl);
			});
		}

		class EventObj : mshtml.IHTMLEventObj
		{
			public object returnValue { get; set; }
			public int x { get { return 0; } }
			public int y { get { return 0; } }
		}

		[Fact]
		public void PageEventsGoOnUnlessAHandlerCancels()
		{
			// With no handler the event goes on and onclick returns true. A handler that sets
			// returnValue to false cancels it.
			BrowserEventHacker oHacker = new BrowserEventHacker();
			Assert.True(((mshtml.HTMLDocumentEvents2) oHacker).onclick(new EventObj()));
			oHacker.onclick += e => e.returnValue = false;
			Assert.False(((mshtml.HTMLDocumentEvents2) oHacker).onclick(new EventObj()));
		}

		[Fact]
		public void WaitCursorRestoresAFormWithoutAMenu()
		{
			OnUiThread(() =>
			{
				using (Form oForm = new Form())
				{
					// While the WaitCursorFix lives, the form is disabled. Disposing it enables
					// the form again and resets the cursor, here on a form that has no menu.
					using (new WaitCursorFix(oForm, true))
						Assert.False(oForm.Enabled);
					Assert.True(oForm.Enabled);
					Assert.Equal(Cursors.Default, oForm.Cursor);
				}
			});
		}

		[Fact]
		public void AboutShowsBothAssemblies()
		{
			string sVersion = null;
			RunGui(f =>
			{
				Answer(d => { sVersion = Get<Label>(d, "lblVersion").Text; d.Close(); });
				Click(f, "mnuAbout");
			});
			// Both blocks end with an empty line and use \r\n line ends.
			Assert.Equal("CodeReview GUI v1.0.0\r\nCopyright (C) 2026 LanraRel\r\n\r\nCodeReview Library v1.0.0\r\nCopyright (C) 2026 LanraRel\r\n\r\n", sVersion);
		}

		[Fact]
		public void ReviewDialogRemembersSettingsAndFillsItsFileBoxes()
		{
			string s1 = Write("1.cs", ""), s2 = Write("2.cs", ""), s3 = Write("3.cs", "");
			MainDialog oFirst = null, oSecond = null;
			OnUiThread(() =>
			{
				Answer(Review(s1, "", d =>
				{
					Get<CheckBox>(d, "chkStatistics").Checked = true;
					Get<ComboBox>(d, "ddlStyle").SelectedIndex = 1;
					Get<ComboBox>(d, "ddlWrap").SelectedIndex = 2;
					Get<TextBox>(d, "txtWrapColumn").Text = "60";
					Get<TextBox>(d, "txtTabs").Text = "5";
				}));
				// The first dialog is accepted with these settings. The second dialog, built
				// afterwards, must start from them.
				oFirst = new MainDialog(false);
				oFirst.ShowDialog();

				Answer(d =>
				{
					// Dropping two files fills file1 with s1 and file2 with s2. Swap exchanges
					// them to s2 and s1, then btnFile1's chooser puts s3 into file1, which gives
					// s3 and s1.
					IDataObject oDrop = new DataObject(DataFormats.FileDrop, new string[] { s1, s2 });
					Raise(d, "OnDragDrop", new DragEventArgs(oDrop, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
					Get<Button>(d, "btnSwap").PerformClick();
					Get<Button>(d, "btnFile1").PerformClick();
					d.Close();
				}, Choose(s3));
				oSecond = new MainDialog(false);
				oSecond.ShowDialog();
				// The second dialog was only closed, yet its properties still hold the settings
				// remembered from the first. ignoreCase is false because Review checked
				// chkCaseSensitive.
				Assert.Equal(DialogResult.OK, oFirst.DialogResult);
				Assert.False(oSecond.ignoreCase);
				Assert.False(oSecond.ignoreWhiteSpace);
				Assert.False(oSecond.showLineNumbers);
				Assert.True(oSecond.showStatistics);
				Assert.Equal("bw", oSecond.css);
				Assert.Equal(Highlighter.WrapType.Wrap, oSecond.wrapping);
				Assert.Equal(60, oSecond.wrapColumn);
				Assert.Equal(5, oSecond.tabSize);
				Assert.Equal(s3, oSecond.file1);
				Assert.Equal(s1, oSecond.file2);
			});
		}
	}
}
