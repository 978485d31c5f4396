/*
 * An about box built from Windows Forms controls: InitializeComponent creates and lays them out,
 * and the Load handler then fills the two version labels from assembly metadata read by
 * reflection. The link label opens a fixed web address through the shell when clicked, and Dispose
 * releases the component container before the base form.
 */
using System;
using System.Drawing;
using System.Resources;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Diagnostics;

namespace LanraRel.CodeReview {
	/// <summary>
	/// Modal about window; it has no public members besides its constructor, so the caller only
	/// shows it.
	/// </summary>
	class AboutDialog : Form {
		private PictureBox pictureBox1;
		private Button btnOkay;
		private Label label1;
		private LinkLabel linkMobyDsik;
		private Label lblVersion;
		private Label lblProductVersion;
		private Container components;
		public AboutDialog() { InitializeComponent(); }
		/// <summary>
		/// Only managed components are released when disposing is true; the base form is disposed
		/// either way.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if (disposing && components != null) components.Dispose ();
			base.Dispose( disposing );
		}
		private void InitializeComponent () {
            // Looks up resources embedded under this class's name; the picture box image is read
            // from it by the key "pictureBox1.Image".
            ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutDialog));
			this.pictureBox1 = new PictureBox ();
			this.btnOkay = new Button ();
			this.label1 = new Label ();
			this.linkMobyDsik = new LinkLabel ();
			this.lblVersion = new Label ();
			this.lblProductVersion = new Label ();
			// Layout is suspended while the controls are configured and resumed once at the end,
			// so they are not relaid out after each property change.
			this.SuspendLayout ();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = (Image)resources.GetObject ("pictureBox1.Image");
			this.pictureBox1.Location = new Point (8, 8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size (72, 72);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// btnOkay
			// 
			this.btnOkay.DialogResult = DialogResult.Cancel;
			this.btnOkay.FlatStyle = FlatStyle.System;
			this.btnOkay.Location = new Point (116, 168);
			this.btnOkay.Name = "btnOkay";
			this.btnOkay.TabIndex = 0;
			this.btnOkay.Text = "&OK";
			// 
			// label1
			// 
			this.label1.FlatStyle = FlatStyle.System;
			this.label1.Font = new Font ("Microsoft Sans Serif", 21.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.label1.Location = new Point (80, 8);
			this.label1.Name = "label1";
			this.label1.Size = new Size (216, 32);
			this.label1.TabIndex = 2;
			this.label1.Text = "Code Review";
			this.label1.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// linkMobyDsik
			// 
			this.linkMobyDsik.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.linkMobyDsik.Location = new System.Drawing.Point (80, 144);
			this.linkMobyDsik.Name = "linkMobyDsik";
			this.linkMobyDsik.Size = new System.Drawing.Size (216, 16);
			this.linkMobyDsik.TabIndex = 3;
			this.linkMobyDsik.TabStop = true;
			this.linkMobyDsik.Text = "http://www.lanrarel.example";
			this.linkMobyDsik.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler (this.linkMobyDsik_LinkClicked);
			// 
			// lblVersion
			// 
			this.lblVersion.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblVersion.Location = new System.Drawing.Point (80, 64);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size (216, 72);
			this.lblVersion.TabIndex = 5;
			// 
			// lblProductVersion
			// 
			this.lblProductVersion.Location = new System.Drawing.Point (80, 40);
			this.lblProductVersion.Name = "lblProductVersion";
			this.lblProductVersion.Size = new System.Drawing.Size (216, 16);
			this.lblProductVersion.TabIndex = 6;
			// Placeholder text; AboutDialog_Load overwrites it before the window is shown.
			this.lblProductVersion.Text = "1.2.3.4";
			this.lblProductVersion.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
            // AboutDialog
			// 
			this.AcceptButton = this.btnOkay;
			this.AutoScaleBaseSize = new Size (5, 13);
			this.CancelButton = this.btnOkay;
			this.ClientSize = new Size (306, 200);
			this.Controls.Add (this.lblProductVersion);
			this.Controls.Add (this.lblVersion);
			this.Controls.Add (this.linkMobyDsik);
			this.Controls.Add (this.label1);
			this.Controls.Add (this.btnOkay);
			this.Controls.Add (this.pictureBox1);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "About CodeReview GUI";
			this.Load += new System.EventHandler(this.AboutDialog_Load);
			this.ResumeLayout (false);
		}
		private static string AssemblyInfo (Type t) {
			// Get the version info
			System.Reflection.Assembly a = System.Reflection.Assembly.GetAssembly (t);
			object[] ob = a.GetCustomAttributes (typeof (System.Reflection.AssemblyCopyrightAttribute), true);
			System.Reflection.AssemblyCopyrightAttribute copyright = (System.Reflection.AssemblyCopyrightAttribute)ob[0];
			ob = a.GetCustomAttributes (typeof (System.Reflection.AssemblyTitleAttribute), true);
			System.Reflection.AssemblyTitleAttribute title = (System.Reflection.AssemblyTitleAttribute)ob[0];
			System.Reflection.AssemblyName name = a.GetName ();
			return title.Title + " v" + name.Version.Major + "." + name.Version.Minor + "." + name.Version.Build + "\r\n" + copyright.Copyright;
		}
		/// <summary>
		/// The first label shows this form's ProductVersion. The larger label stacks two blocks
		/// from AssemblyInfo, for the assemblies defining CodeReviewGUI and Difference, each
		/// followed by a blank line.
		/// </summary>
		private void AboutDialog_Load(object sender, System.EventArgs e) {
			// Set the dynamic version information
			lblProductVersion.Text = "Version " + ProductVersion;
			lblVersion.Text = AssemblyInfo (typeof (CodeReviewGUI)) + "\r\n\r\n" + AssemblyInfo (typeof (Difference)) + "\r\n\r\n";
		}
		/// <summary>
		/// The address is a separate string from the label text, so both must be changed together.
		/// </summary>
		private void linkMobyDsik_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			Process.Start ("http://www.lanrarel.example");
		}
	}
}
