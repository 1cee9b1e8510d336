using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace DriverUpdater
{
	/// <summary>
	/// Options dialog. Only the tray checkbox is enabled: it shows the program's icon in the system tray.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckBox chk_programupdates;
		private System.Windows.Forms.CheckBox chk_autoupdate;
		private System.Windows.Forms.CheckBox chk_tray;
		private System.Windows.Forms.CheckBox chk_autoinstall;
		public System.Windows.Forms.NotifyIcon tray;

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		[STAThread]
		public static void Main()
		{
			Application.Run(new Form1());
		}

		#region Windows Forms Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.chk_autoinstall = new System.Windows.Forms.CheckBox();
			this.chk_tray = new System.Windows.Forms.CheckBox();
			this.chk_autoupdate = new System.Windows.Forms.CheckBox();
			this.chk_programupdates = new System.Windows.Forms.CheckBox();
			this.tray = new System.Windows.Forms.NotifyIcon(this.components);
			this.SuspendLayout();
			//
			// chk_autoinstall
			//
			this.chk_autoinstall.Enabled = false;
			this.chk_autoinstall.Location = new System.Drawing.Point(24, 56);
			this.chk_autoinstall.Name = "chk_autoinstall";
			this.chk_autoinstall.Size = new System.Drawing.Size(248, 16);
			this.chk_autoinstall.TabIndex = 2;
			this.chk_autoinstall.Text = "Automatic install updates";
			//
			// chk_tray
			//
			this.chk_tray.Location = new System.Drawing.Point(8, 8);
			this.chk_tray.Name = "chk_tray";
			this.chk_tray.Size = new System.Drawing.Size(264, 16);
			this.chk_tray.TabIndex = 0;
			this.chk_tray.Text = "Show in system tray";
			this.chk_tray.CheckedChanged += new System.EventHandler(this.Chk_trayCheckedChanged);
			//
			// chk_autoupdate
			//
			this.chk_autoupdate.Enabled = false;
			this.chk_autoupdate.Location = new System.Drawing.Point(8, 32);
			this.chk_autoupdate.Name = "chk_autoupdate";
			this.chk_autoupdate.Size = new System.Drawing.Size(264, 16);
			this.chk_autoupdate.TabIndex = 1;
			this.chk_autoupdate.Text = "Automatic search for updates";
			//
			// chk_programupdates
			//
			this.chk_programupdates.Enabled = false;
			this.chk_programupdates.Location = new System.Drawing.Point(24, 80);
			this.chk_programupdates.Name = "chk_programupdates";
			this.chk_programupdates.Size = new System.Drawing.Size(248, 16);
			this.chk_programupdates.TabIndex = 3;
			this.chk_programupdates.Text = "Search for programme updates";
			//
			// tray
			//
			this.tray.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.tray.Text = "DriverUpdater";
			//
			// Form1
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(280, 102);
			this.Controls.Add(this.chk_programupdates);
			this.Controls.Add(this.chk_autoinstall);
			this.Controls.Add(this.chk_autoupdate);
			this.Controls.Add(this.chk_tray);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Form1";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Options";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1Closing);
			this.ResumeLayout(false);
		}
		#endregion
		
		/// <summary>
		/// Shows the tray icon while the box is ticked and hides it when unticked.
		/// </summary>
		private void Chk_trayCheckedChanged(object sender, System.EventArgs e)
		{
			tray.Visible = chk_tray.Checked;
		}
		
		void Form1Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			tray.Visible = false;
		}
	}
}
