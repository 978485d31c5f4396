/*
 * Dialog that collects two paths (files, or directories when built for directory review) plus diff
 * and highlighting options, and hands them back through read-only properties after it closes. On
 * load it tags each Browse button with its text box so one click handler serves both, then
 * restores the last accepted settings from a per-user registry key named after the application's
 * company and product. Text-change and combo handlers keep OK, Swap, the differencing group and
 * the wrap column box in step with what is entered. Settings are written back to that key only
 * when the dialog closes with OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;

namespace LanraRel.CodeReview
{
	internal class MainDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		/// <summary>
		/// Set once in the constructor; it chooses folder browsing over file browsing, switches the
		/// labels, and decides whether the saved default directory is the path itself or its
		/// parent.
		/// </summary>
		private bool m_bReviewDirectories;
		private System.Windows.Forms.TextBox txtFile1;
		private System.Windows.Forms.TextBox txtFile2;
		private System.Windows.Forms.CheckBox chkCaseSensitive;
		private System.Windows.Forms.CheckBox chkIgnoreWhiteSpace;
		private System.Windows.Forms.CheckBox chkLineNumbers;
		private System.Windows.Forms.CheckBox chkStatistics;
		private System.Windows.Forms.ComboBox ddlStyle;
		private System.Windows.Forms.Label lblStyle;
		private System.Windows.Forms.Label lblWrap;
		private System.Windows.Forms.ComboBox ddlWrap;
		private System.Windows.Forms.Button btnFile1;
		private System.Windows.Forms.Button btnFile2;
		private System.Windows.Forms.CheckBox chkChangedOnly;
		private System.Windows.Forms.TextBox txtWrapColumn;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtTabs;
		private System.Windows.Forms.OpenFileDialog openCSSDialog;
		private System.Windows.Forms.Button btnSwap;
		private System.Windows.Forms.Label lblFile2;
		private System.Windows.Forms.Label lblFile1;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.GroupBox grpDifferencing;
		private System.Windows.Forms.GroupBox grpHighlighting;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MainDialog(bool bReviewDirectories)
		{
			//
			// Required for Windows Form Designer support
			//
			m_bReviewDirectories = bReviewDirectories;
			InitializeComponent();
			// This runs after InitializeComponent because that call creates the labels and
			// checkbox; the title change turns "Select Files To Review" into "Select Directories
			// To Review".
			if (m_bReviewDirectories)
			{
				lblFile1.Text = "Directory 1:";
				lblFile2.Text = "Directory 2:";
				// The designer hides this checkbox, so it appears only in directory mode.
				chkChangedOnly.Visible = true;
				Text = Text.Replace("Files", "Directories");
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region windows event handlers

		private void MainDialog_Load(object sender, System.EventArgs e)
		{
			// btnFile_Click finds its target box through these Tags, so they must be set before
			// any Browse click.
			btnFile1.Tag = txtFile1;
			btnFile2.Tag = txtFile2;
			// Runs after InitializeComponent, so stored values overwrite designer defaults such as
			// the tab size of 3.
			LoadFromRegistry();
		}

		#endregion

		#region interface

		/// <summary>
		/// Inverted: a checked Case Sensitive box gives false.
		/// </summary>
		public bool ignoreCase { get { return !chkCaseSensitive.Checked; } }
		public bool ignoreWhiteSpace { get { return chkIgnoreWhiteSpace.Checked; } }
		public string file1 { get { return txtFile1.Text; } }
		public string file2 { get { return txtFile2.Text; } }
		public bool showLineNumbers { get { return chkLineNumbers.Checked; } }
		public bool showStatistics { get { return chkStatistics.Checked; } }
		/// <summary>
		/// An empty box gives the dialog's first-run value, as does an empty wrap column box.
		/// </summary>
		public int tabSize { get { return txtTabs.Text.Length > 0 ? int.Parse(txtTabs.Text) : 3; } }
		/// <summary>
		/// Relies on the wrap list order (None, Cut, Wrap at column #) matching the numeric values
		/// of Highlighter.WrapType.
		/// </summary>
		public Highlighter.WrapType wrapping { get { return (Highlighter.WrapType) ddlWrap.SelectedIndex; } }
		/// <summary>
		/// The digit-only key filter and MaxLength of 3 limit typed values to 0 through 999.
		/// </summary>
		public int wrapColumn { get { return txtWrapColumn.Text.Length > 0 ? int.Parse(txtWrapColumn.Text) : 80; } }
		public string css { get { return getDDLStyle(); } }
		public bool changedOnly { get { return chkChangedOnly.Checked; } }

		#endregion

		#region UI event handlers

		/// <summary>
		/// Serves both Browse buttons; the target text box comes from the Tag set in
		/// MainDialog_Load.
		/// </summary>
		private void btnFile_Click(object sender, System.EventArgs e)
		{
			Button btn = (Button) sender;
			TextBox txt = (TextBox) btn.Tag;

			if (m_bReviewDirectories)
			{
				if (txt.Text.Length > 0)
					folderBrowserDialog1.SelectedPath = txt.Text;

				if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
					txt.Text = folderBrowserDialog1.SelectedPath;
			}
			else
			{
				if (txt.Text.Length > 0)
				{
					// Opens the file dialog in the folder of the current entry, with that file
					// preselected.
					openFileDialog1.InitialDirectory = GetDirectoryName(txt.Text);
					openFileDialog1.FileName = Path.GetFileName(txt.Text);
				}
				if (openFileDialog1.ShowDialog() == DialogResult.OK)
					txt.Text = openFileDialog1.FileName;
			}
		}

		private void ddlWrap_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The column box only matters for the Wrap choice, so it is shown only then.
			txtWrapColumn.Visible = ddlWrap.SelectedIndex == (int) Highlighter.WrapType.Wrap;
		}

		private void IntegersOnly_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Lets digits and character code 8 through; every other key press is marked handled
			// and so dropped.
			e.Handled = !Char.IsDigit(e.KeyChar) && e.KeyChar != 8;
		}

		private void ddlStyle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index 3 is "Other CSS...": the chosen file path is kept in the combo's Tag for
			// getDDLStyle, and cancelling falls back to index 2, Both, which re-enters this
			// handler but does nothing.
			if (ddlStyle.SelectedIndex == 3)
			{
				if (openCSSDialog.ShowDialog() == DialogResult.OK)
					ddlStyle.Tag = openCSSDialog.FileName;
				else
					ddlStyle.SelectedIndex = 2;
			}
		}

		private void MainDialog_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Only file-drop data is accepted, shown as a copy.
			if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
				e.Effect = DragDropEffects.Copy;
			else
				e.Effect = DragDropEffects.None;
		}

		private void MainDialog_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
			// If only the first box is filled, the first dropped path goes to the second box;
			// otherwise it fills box 1 and a second dropped path fills box 2. Example: box 1 holds
			// a.cs, box 2 is empty, dropping b.cs yields a.cs against b.cs.
			if (txtFile2.Text.Length == 0 && txtFile1.Text.Length != 0)
				txtFile2.Text = files[0];
			else
			{
				txtFile1.Text = files[0];
				if (files.Length > 1)
					txtFile2.Text = files[1];
			}
		}

		private void btnSwap_Click(object sender, System.EventArgs e)
		{
			// Each assignment raises TextChanged, so the button and group states refresh.
			string t = txtFile1.Text;
			txtFile1.Text = txtFile2.Text;
			txtFile2.Text = t;
		}

		#endregion

		#region private methods

		private void SaveToRegistry()
		{
			if (this.DialogResult == DialogResult.OK)
			{
				// CreateSubKey opens the key or creates it, and LoadFromRegistry uses the same
				// path.
				RegistryKey subKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\" + Application.CompanyName + @"\" + Application.ProductName);

				// Directory mode stores the first directory itself, file mode the first file's
				// folder; LoadFromRegistry uses it as the start of both browse dialogs.
				if (m_bReviewDirectories)
					subKey.SetValue("defaultDir", txtFile1.Text);
				else
					subKey.SetValue("defaultDir", GetDirectoryName(txtFile1.Text));
				subKey.SetValue("caseSensitive", chkCaseSensitive.Checked);
				subKey.SetValue("ignoreWhiteSpace", chkIgnoreWhiteSpace.Checked);
				subKey.SetValue("lineNumbers", chkLineNumbers.Checked);
				subKey.SetValue("statistics", chkStatistics.Checked);
				// Tab size and wrap column are saved as raw box text, so an empty box reloads
				// empty and the property fallbacks of 3 and 80 apply.
				subKey.SetValue("tabsize", txtTabs.Text);
				subKey.SetValue("wrap", ddlWrap.SelectedIndex);
				subKey.SetValue("wrapColumn", txtWrapColumn.Text);
				subKey.SetValue("style", getDDLStyle());
				subKey.SetValue("changedOnly", chkChangedOnly.Checked);
				subKey.Close();
			}
		}

		private void LoadFromRegistry()
		{
			RegistryKey subKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\" + Application.CompanyName + @"\" + Application.ProductName);

			// A missing value leaves the dialogs' own starting locations unchanged.
			string defaultDir = (string) subKey.GetValue("defaultDir");
			if (defaultDir != null)
			{
				openFileDialog1.InitialDirectory = defaultDir;
				folderBrowserDialog1.SelectedPath = defaultDir;
			}
			// Each option falls back to its given default text when the value is absent, which
			// sets the first-run state.
			chkCaseSensitive.Checked = bool.Parse((string) subKey.GetValue("caseSensitive", "false"));
			chkIgnoreWhiteSpace.Checked = bool.Parse((string) subKey.GetValue("ignoreWhiteSpace", "true"));
			chkLineNumbers.Checked = bool.Parse((string) subKey.GetValue("lineNumbers", "true"));
			chkStatistics.Checked = bool.Parse((string) subKey.GetValue("statistics", "true"));
			txtTabs.Text = (string) subKey.GetValue("tabsize", "3");
			ddlWrap.SelectedIndex = (int) subKey.GetValue("wrap", Highlighter.WrapType.Wrap);
			txtWrapColumn.Text = (string) subKey.GetValue("wrapColumn", "80");
			// Any name other than the three built-in ones is treated as a CSS file path.
			setDDLStyle((string) subKey.GetValue("style", "both"));
			chkChangedOnly.Checked = bool.Parse((string) subKey.GetValue("changedOnly", "true"));
			subKey.Close();
		}

		/// <summary>
		/// Maps the combo position to the style string that is saved and returned by css; the order
		/// must match the Items list and setDDLStyle.
		/// </summary>
		private string getDDLStyle()
		{
			switch (ddlStyle.SelectedIndex)
			{
				case 0: return "color";
				case 1: return "bw";
				case 2: return "both";
				case 3: return (string) ddlStyle.Tag;
				default:
					throw new ApplicationException("Impossible style type selected!");
			}
		}

		/// <summary>
		/// Inverse of getDDLStyle.
		/// </summary>
		private void setDDLStyle(string sStyleName)
		{
			int nStyle = 0;
			switch (sStyleName)
			{
				case "color": nStyle = 0; break;
				case "bw": nStyle = 1; break;
				case "both": nStyle = 2; break;
				default: 
					ddlStyle.Tag = sStyleName; 
					nStyle = 3;
					break;
			}
			// The handler is detached so that restoring a saved CSS path selects index 3 without
			// opening the file dialog.
			ddlStyle.SelectedIndexChanged -= new EventHandler(ddlStyle_SelectedIndexChanged);
			ddlStyle.SelectedIndex = nStyle;
			ddlStyle.SelectedIndexChanged += new EventHandler(ddlStyle_SelectedIndexChanged);
		}

		/// <summary>
		/// Returns the folder part of a path, or the whole path when Path.GetDirectoryName gives
		/// null, as for a root such as C:\.
		/// </summary>
		private string GetDirectoryName(string pathName)
		{
			string dirName = Path.GetDirectoryName(pathName);
			if (dirName == null)
				dirName = pathName;
			return dirName;
		}


		#endregion

		private void txtFile_TextChanged(object sender, System.EventArgs e)
		{
			// OK needs only the first path, Swap needs either, and the differencing options need
			// both.
			btnOk.Enabled = txtFile1.Text.Length > 0;
			btnSwap.Enabled = txtFile1.Text.Length > 0 || txtFile2.Text.Length > 0;
			grpDifferencing.Enabled = txtFile1.Text.Length > 0 && txtFile2.Text.Length > 0;
		}

		private void MainDialog_Closed(object sender, System.EventArgs e)
		{
			// Cancel leaves the stored settings as they were.
			if (this.DialogResult == DialogResult.OK)
				SaveToRegistry();
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.txtFile1 = new System.Windows.Forms.TextBox();
			this.txtFile2 = new System.Windows.Forms.TextBox();
			this.lblFile2 = new System.Windows.Forms.Label();
			this.lblFile1 = new System.Windows.Forms.Label();
			this.btnFile1 = new System.Windows.Forms.Button();
			this.btnFile2 = new System.Windows.Forms.Button();
			this.chkCaseSensitive = new System.Windows.Forms.CheckBox();
			this.chkIgnoreWhiteSpace = new System.Windows.Forms.CheckBox();
			this.chkLineNumbers = new System.Windows.Forms.CheckBox();
			this.ddlStyle = new System.Windows.Forms.ComboBox();
			this.chkStatistics = new System.Windows.Forms.CheckBox();
			this.lblStyle = new System.Windows.Forms.Label();
			this.lblWrap = new System.Windows.Forms.Label();
			this.ddlWrap = new System.Windows.Forms.ComboBox();
			this.chkChangedOnly = new System.Windows.Forms.CheckBox();
			this.txtWrapColumn = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtTabs = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.openCSSDialog = new System.Windows.Forms.OpenFileDialog();
			this.btnSwap = new System.Windows.Forms.Button();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.grpDifferencing = new System.Windows.Forms.GroupBox();
			this.grpHighlighting = new System.Windows.Forms.GroupBox();
			this.grpDifferencing.SuspendLayout();
			this.grpHighlighting.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Enabled = false;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.Location = new System.Drawing.Point(121, 266);
			this.btnOk.Name = "btnOk";
			this.btnOk.TabIndex = 901;
			this.btnOk.Text = "&Okay";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(253, 266);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 902;
			this.btnCancel.Text = "&Cancel";
			// 
			// txtFile1
			// 
			this.txtFile1.Location = new System.Drawing.Point(80, 16);
			this.txtFile1.Name = "txtFile1";
			this.txtFile1.Size = new System.Drawing.Size(280, 20);
			this.txtFile1.TabIndex = 2;
			this.txtFile1.Text = "";
			this.txtFile1.TextChanged += new System.EventHandler(this.txtFile_TextChanged);
			// 
			// txtFile2
			// 
			this.txtFile2.Location = new System.Drawing.Point(80, 51);
			this.txtFile2.Name = "txtFile2";
			this.txtFile2.Size = new System.Drawing.Size(280, 20);
			this.txtFile2.TabIndex = 5;
			this.txtFile2.Text = "";
			this.txtFile2.TextChanged += new System.EventHandler(this.txtFile_TextChanged);
			// 
			// lblFile2
			// 
			this.lblFile2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblFile2.Location = new System.Drawing.Point(8, 55);
			this.lblFile2.Name = "lblFile2";
			this.lblFile2.Size = new System.Drawing.Size(64, 16);
			this.lblFile2.TabIndex = 4;
			this.lblFile2.Text = "File &2:";
			// 
			// lblFile1
			// 
			this.lblFile1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblFile1.Location = new System.Drawing.Point(8, 20);
			this.lblFile1.Name = "lblFile1";
			this.lblFile1.Size = new System.Drawing.Size(64, 16);
			this.lblFile1.TabIndex = 1;
			this.lblFile1.Text = "File &1:";
			// 
			// btnFile1
			// 
			this.btnFile1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnFile1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnFile1.Location = new System.Drawing.Point(368, 13);
			this.btnFile1.Name = "btnFile1";
			this.btnFile1.Size = new System.Drawing.Size(64, 23);
			this.btnFile1.TabIndex = 3;
			this.btnFile1.Text = "Browse...";
			this.btnFile1.Click += new System.EventHandler(this.btnFile_Click);
			// 
			// btnFile2
			// 
			this.btnFile2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnFile2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnFile2.Location = new System.Drawing.Point(368, 48);
			this.btnFile2.Name = "btnFile2";
			this.btnFile2.Size = new System.Drawing.Size(64, 23);
			this.btnFile2.TabIndex = 6;
			this.btnFile2.Text = "Browse...";
			this.btnFile2.Click += new System.EventHandler(this.btnFile_Click);
			// 
			// chkCaseSensitive
			// 
			this.chkCaseSensitive.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkCaseSensitive.Location = new System.Drawing.Point(16, 16);
			this.chkCaseSensitive.Name = "chkCaseSensitive";
			this.chkCaseSensitive.Size = new System.Drawing.Size(130, 24);
			this.chkCaseSensitive.TabIndex = 101;
			this.chkCaseSensitive.Text = "C&ase Sensitive";
			// 
			// chkIgnoreWhiteSpace
			// 
			this.chkIgnoreWhiteSpace.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkIgnoreWhiteSpace.Location = new System.Drawing.Point(16, 46);
			this.chkIgnoreWhiteSpace.Name = "chkIgnoreWhiteSpace";
			this.chkIgnoreWhiteSpace.Size = new System.Drawing.Size(130, 24);
			this.chkIgnoreWhiteSpace.TabIndex = 110;
			this.chkIgnoreWhiteSpace.Text = "Ignore &White Space";
			// 
			// chkLineNumbers
			// 
			this.chkLineNumbers.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkLineNumbers.Location = new System.Drawing.Point(5, 109);
			this.chkLineNumbers.Name = "chkLineNumbers";
			this.chkLineNumbers.Size = new System.Drawing.Size(130, 24);
			this.chkLineNumbers.TabIndex = 120;
			this.chkLineNumbers.Text = "Add &Line Numbers";
			// 
			// ddlStyle
			// 
			this.ddlStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ddlStyle.Items.AddRange(new object[] {
															"Color (for on-screen viewing)",
															"Black and White (for printing on B&W printers)",
															"Both",
															"Other CSS..."});
			this.ddlStyle.Location = new System.Drawing.Point(48, 16);
			this.ddlStyle.Name = "ddlStyle";
			this.ddlStyle.Size = new System.Drawing.Size(192, 21);
			this.ddlStyle.TabIndex = 210;
			this.ddlStyle.SelectedIndexChanged += new System.EventHandler(this.ddlStyle_SelectedIndexChanged);
			// 
			// chkStatistics
			// 
			this.chkStatistics.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkStatistics.Location = new System.Drawing.Point(147, 109);
			this.chkStatistics.Name = "chkStatistics";
			this.chkStatistics.Size = new System.Drawing.Size(102, 24);
			this.chkStatistics.TabIndex = 130;
			this.chkStatistics.Text = "&Show statistics";
			// 
			// lblStyle
			// 
			this.lblStyle.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblStyle.Location = new System.Drawing.Point(8, 22);
			this.lblStyle.Name = "lblStyle";
			this.lblStyle.Size = new System.Drawing.Size(40, 15);
			this.lblStyle.TabIndex = 209;
			this.lblStyle.Text = "S&tyle:";
			// 
			// lblWrap
			// 
			this.lblWrap.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblWrap.Location = new System.Drawing.Point(8, 54);
			this.lblWrap.Name = "lblWrap";
			this.lblWrap.Size = new System.Drawing.Size(40, 15);
			this.lblWrap.TabIndex = 219;
			this.lblWrap.Text = "&Wrap:";
			// 
			// ddlWrap
			// 
			this.ddlWrap.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ddlWrap.Items.AddRange(new object[] {
														 "None",
														 "Cut",
														 "Wrap at column #"});
			this.ddlWrap.Location = new System.Drawing.Point(48, 48);
			this.ddlWrap.Name = "ddlWrap";
			this.ddlWrap.Size = new System.Drawing.Size(112, 21);
			this.ddlWrap.TabIndex = 220;
			this.ddlWrap.SelectedIndexChanged += new System.EventHandler(this.ddlWrap_SelectedIndexChanged);
			// 
			// chkChangedOnly
			// 
			this.chkChangedOnly.Checked = true;
			this.chkChangedOnly.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkChangedOnly.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkChangedOnly.Location = new System.Drawing.Point(16, 76);
			this.chkChangedOnly.Name = "chkChangedOnly";
			this.chkChangedOnly.Size = new System.Drawing.Size(130, 24);
			this.chkChangedOnly.TabIndex = 140;
			this.chkChangedOnly.Text = "&Changed files only";
			this.chkChangedOnly.Visible = false;
			// 
			// txtWrapColumn
			// 
			this.txtWrapColumn.Location = new System.Drawing.Point(176, 49);
			this.txtWrapColumn.MaxLength = 3;
			this.txtWrapColumn.Name = "txtWrapColumn";
			this.txtWrapColumn.Size = new System.Drawing.Size(32, 20);
			this.txtWrapColumn.TabIndex = 230;
			this.txtWrapColumn.Text = "";
			this.txtWrapColumn.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.IntegersOnly_KeyPress);
			// 
			// label3
			// 
			this.label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label3.Location = new System.Drawing.Point(8, 86);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(40, 15);
			this.label3.TabIndex = 239;
			this.label3.Text = "&Tabs:";
			// 
			// txtTabs
			// 
			this.txtTabs.Location = new System.Drawing.Point(48, 81);
			this.txtTabs.MaxLength = 1;
			this.txtTabs.Name = "txtTabs";
			this.txtTabs.Size = new System.Drawing.Size(16, 20);
			this.txtTabs.TabIndex = 240;
			this.txtTabs.Text = "3";
			this.txtTabs.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.IntegersOnly_KeyPress);
			// 
			// label4
			// 
			this.label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label4.Location = new System.Drawing.Point(72, 86);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(72, 15);
			this.label4.TabIndex = 250;
			this.label4.Text = "characters";
			// 
			// openCSSDialog
			// 
			this.openCSSDialog.Filter = "Cascading Style Sheets (*.css)|*.css|All files|*.*";
			// 
			// btnSwap
			// 
			this.btnSwap.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnSwap.Enabled = false;
			this.btnSwap.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSwap.Location = new System.Drawing.Point(368, 80);
			this.btnSwap.Name = "btnSwap";
			this.btnSwap.Size = new System.Drawing.Size(64, 23);
			this.btnSwap.TabIndex = 30;
			this.btnSwap.Text = "Swap";
			this.btnSwap.Click += new System.EventHandler(this.btnSwap_Click);
			// 
			// folderBrowserDialog1
			// 
			this.folderBrowserDialog1.ShowNewFolderButton = false;
			// 
			// grpDifferencing
			// 
			this.grpDifferencing.Controls.Add(this.chkChangedOnly);
			this.grpDifferencing.Controls.Add(this.chkIgnoreWhiteSpace);
			this.grpDifferencing.Controls.Add(this.chkCaseSensitive);
			this.grpDifferencing.Enabled = false;
			this.grpDifferencing.Location = new System.Drawing.Point(8, 112);
			this.grpDifferencing.Name = "grpDifferencing";
			this.grpDifferencing.Size = new System.Drawing.Size(160, 144);
			this.grpDifferencing.TabIndex = 100;
			this.grpDifferencing.TabStop = false;
			this.grpDifferencing.Text = "Differencing";
			// 
			// grpHighlighting
			// 
			this.grpHighlighting.Controls.Add(this.label4);
			this.grpHighlighting.Controls.Add(this.txtTabs);
			this.grpHighlighting.Controls.Add(this.label3);
			this.grpHighlighting.Controls.Add(this.txtWrapColumn);
			this.grpHighlighting.Controls.Add(this.ddlWrap);
			this.grpHighlighting.Controls.Add(this.lblWrap);
			this.grpHighlighting.Controls.Add(this.lblStyle);
			this.grpHighlighting.Controls.Add(this.ddlStyle);
			this.grpHighlighting.Controls.Add(this.chkLineNumbers);
			this.grpHighlighting.Controls.Add(this.chkStatistics);
			this.grpHighlighting.Location = new System.Drawing.Point(176, 112);
			this.grpHighlighting.Name = "grpHighlighting";
			this.grpHighlighting.Size = new System.Drawing.Size(256, 144);
			this.grpHighlighting.TabIndex = 200;
			this.grpHighlighting.TabStop = false;
			this.grpHighlighting.Text = "Syntax Highlighting";
			// 
			// MainDialog
			// 
			this.AcceptButton = this.btnOk;
			this.AllowDrop = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(448, 304);
			this.Controls.Add(this.grpHighlighting);
			this.Controls.Add(this.grpDifferencing);
			this.Controls.Add(this.txtFile2);
			this.Controls.Add(this.txtFile1);
			this.Controls.Add(this.btnSwap);
			this.Controls.Add(this.btnFile2);
			this.Controls.Add(this.btnFile1);
			this.Controls.Add(this.lblFile1);
			this.Controls.Add(this.lblFile2);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MainDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Files To Review";
			this.Load += new System.EventHandler(this.MainDialog_Load);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainDialog_DragDrop);
			this.Closed += new System.EventHandler(this.MainDialog_Closed);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.MainDialog_DragEnter);
			this.grpDifferencing.ResumeLayout(false);
			this.grpHighlighting.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
