/*
 * Lists the machine's devices by hardware class from the registry's Control\Class key, shows
 * driver details for the selected device, and lets the user view and change the values stored in
 * its driver key. MainForm is the user interface and DriverControl holds static registry state.
 * open_registry, called from MainFormLoad, sets RegKey and fills DeviceNames, and every later
 * registry call depends on both. Each device leaf in the tree stores "class\device" in its Tag,
 * and the handlers split it back into the two arguments that get_value, get_keynames and set_value
 * take. Minimizing the window hides it behind a tray icon, and clicking the icon brings it back.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Security.Permissions;

namespace DriverControl
{
	/// <summary>
	/// The client area is 350 wide, so the settings list and edit group at x=360 stay off screen
	/// until Btn_advancedClick widens the window.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lbl_settings;
		private System.Windows.Forms.Label lbl_url;
		private System.Windows.Forms.TextBox txt_value;
		private System.Windows.Forms.Button btn_advanced;
		private System.Windows.Forms.Label lbl_key;
		private System.Windows.Forms.Label lbl_date;
		private System.Windows.Forms.Label txt_version;
		private System.Windows.Forms.Button btn_save;
		private System.Windows.Forms.Label txt_key;
		private System.Windows.Forms.LinkLabel txt_url;
		private System.Windows.Forms.Button btn_default;
		private System.Windows.Forms.Label txt_device;
		public System.Windows.Forms.NotifyIcon tray;
		private System.Windows.Forms.Label lbl_value;
		private System.Windows.Forms.Label lbl_manufacturer;
		private System.Windows.Forms.GroupBox grp_editsetting;
		private System.Windows.Forms.Label txt_date;
		private System.Windows.Forms.Label txt_manufacturer;
		private System.Windows.Forms.ListBox lst_settings;
		private System.Windows.Forms.Label lbl_device;
		private System.Windows.Forms.GroupBox grp_details;
		private System.Windows.Forms.TreeView trv_devices;
		private System.Windows.Forms.Label lbl_version;

		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		[STAThread]
		public static void Main(string[] args)
		{
			Application.Run(new MainForm());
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.lbl_version = new System.Windows.Forms.Label();
			this.trv_devices = new System.Windows.Forms.TreeView();
			this.grp_details = new System.Windows.Forms.GroupBox();
			this.lbl_device = new System.Windows.Forms.Label();
			this.lst_settings = new System.Windows.Forms.ListBox();
			this.txt_manufacturer = new System.Windows.Forms.Label();
			this.txt_date = new System.Windows.Forms.Label();
			this.grp_editsetting = new System.Windows.Forms.GroupBox();
			this.lbl_manufacturer = new System.Windows.Forms.Label();
			this.lbl_value = new System.Windows.Forms.Label();
			this.tray = new System.Windows.Forms.NotifyIcon(this.components);
			this.txt_device = new System.Windows.Forms.Label();
			this.btn_default = new System.Windows.Forms.Button();
			this.txt_url = new System.Windows.Forms.LinkLabel();
			this.txt_key = new System.Windows.Forms.Label();
			this.btn_save = new System.Windows.Forms.Button();
			this.txt_version = new System.Windows.Forms.Label();
			this.lbl_date = new System.Windows.Forms.Label();
			this.lbl_key = new System.Windows.Forms.Label();
			this.btn_advanced = new System.Windows.Forms.Button();
			this.txt_value = new System.Windows.Forms.TextBox();
			this.lbl_url = new System.Windows.Forms.Label();
			this.lbl_settings = new System.Windows.Forms.Label();
			this.grp_details.SuspendLayout();
			this.grp_editsetting.SuspendLayout();
			this.SuspendLayout();
			//
			// lbl_version
			//
			this.lbl_version.AutoSize = true;
			this.lbl_version.Location = new System.Drawing.Point(8, 52);
			this.lbl_version.Name = "lbl_version";
			this.lbl_version.Size = new System.Drawing.Size(78, 17);
			this.lbl_version.TabIndex = 2;
			this.lbl_version.Text = "Driver version:";
			//
			// trv_devices
			//
			this.trv_devices.ImageIndex = -1;
			this.trv_devices.Location = new System.Drawing.Point(8, 8);
			this.trv_devices.Name = "trv_devices";
			this.trv_devices.SelectedImageIndex = -1;
			this.trv_devices.Size = new System.Drawing.Size(336, 343);
			this.trv_devices.TabIndex = 0;
			this.trv_devices.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.Trv_devicesAfterSelect);
			//
			// grp_details
			//
			this.grp_details.Controls.Add(this.lbl_url);
			this.grp_details.Controls.Add(this.txt_manufacturer);
			this.grp_details.Controls.Add(this.lbl_manufacturer);
			this.grp_details.Controls.Add(this.txt_version);
			this.grp_details.Controls.Add(this.txt_date);
			this.grp_details.Controls.Add(this.txt_device);
			this.grp_details.Controls.Add(this.lbl_version);
			this.grp_details.Controls.Add(this.lbl_date);
			this.grp_details.Controls.Add(this.lbl_device);
			this.grp_details.Controls.Add(this.txt_url);
			this.grp_details.Controls.Add(this.btn_advanced);
			this.grp_details.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.grp_details.Location = new System.Drawing.Point(8, 368);
			this.grp_details.Name = "grp_details";
			this.grp_details.Size = new System.Drawing.Size(336, 164);
			this.grp_details.TabIndex = 2;
			this.grp_details.TabStop = false;
			this.grp_details.Text = "Details";
			//
			// lbl_device
			//
			this.lbl_device.AutoSize = true;
			this.lbl_device.Location = new System.Drawing.Point(8, 26);
			this.lbl_device.Name = "lbl_device";
			this.lbl_device.Size = new System.Drawing.Size(41, 17);
			this.lbl_device.TabIndex = 0;
			this.lbl_device.Text = "Device:";
			//
			// lst_settings
			//
			this.lst_settings.Location = new System.Drawing.Point(360, 24);
			this.lst_settings.Name = "lst_settings";
			this.lst_settings.Size = new System.Drawing.Size(200, 368);
			this.lst_settings.Sorted = true;
			this.lst_settings.TabIndex = 4;
			this.lst_settings.SelectedIndexChanged += new System.EventHandler(this.Lst_settingsSelectedIndexChanged);
			//
			// txt_manufacturer
			//
			this.txt_manufacturer.Location = new System.Drawing.Point(104, 103);
			this.txt_manufacturer.Name = "txt_manufacturer";
			this.txt_manufacturer.Size = new System.Drawing.Size(224, 17);
			this.txt_manufacturer.TabIndex = 8;
			//
			// txt_date
			//
			this.txt_date.Location = new System.Drawing.Point(104, 78);
			this.txt_date.Name = "txt_date";
			this.txt_date.Size = new System.Drawing.Size(224, 17);
			this.txt_date.TabIndex = 5;
			//
			// grp_editsetting
			//
			this.grp_editsetting.Controls.Add(this.btn_default);
			this.grp_editsetting.Controls.Add(this.btn_save);
			this.grp_editsetting.Controls.Add(this.txt_value);
			this.grp_editsetting.Controls.Add(this.txt_key);
			this.grp_editsetting.Controls.Add(this.lbl_value);
			this.grp_editsetting.Controls.Add(this.lbl_key);
			this.grp_editsetting.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.grp_editsetting.Location = new System.Drawing.Point(360, 408);
			this.grp_editsetting.Name = "grp_editsetting";
			this.grp_editsetting.Size = new System.Drawing.Size(200, 124);
			this.grp_editsetting.TabIndex = 5;
			this.grp_editsetting.TabStop = false;
			this.grp_editsetting.Text = "Edit setting";
			//
			// lbl_manufacturer
			//
			this.lbl_manufacturer.AutoSize = true;
			this.lbl_manufacturer.Location = new System.Drawing.Point(8, 103);
			this.lbl_manufacturer.Name = "lbl_manufacturer";
			this.lbl_manufacturer.Size = new System.Drawing.Size(74, 17);
			this.lbl_manufacturer.TabIndex = 7;
			this.lbl_manufacturer.Text = "Manufacturer:";
			//
			// lbl_value
			//
			this.lbl_value.AutoSize = true;
			this.lbl_value.Location = new System.Drawing.Point(8, 56);
			this.lbl_value.Name = "lbl_value";
			this.lbl_value.Size = new System.Drawing.Size(36, 17);
			this.lbl_value.TabIndex = 2;
			this.lbl_value.Text = "Value:";
			//
			// tray
			//
			this.tray.Icon = ((System.Drawing.Icon)(resources.GetObject("tray.Icon")));
			this.tray.Text = "";
			this.tray.Click += new System.EventHandler(this.TrayClick);
			//
			// txt_device
			//
			this.txt_device.Location = new System.Drawing.Point(104, 26);
			this.txt_device.Name = "txt_device";
			this.txt_device.Size = new System.Drawing.Size(224, 16);
			this.txt_device.TabIndex = 4;
			//
			// btn_default
			//
			this.btn_default.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btn_default.Location = new System.Drawing.Point(16, 88);
			this.btn_default.Name = "btn_default";
			this.btn_default.TabIndex = 8;
			this.btn_default.Text = "Default";
			this.btn_default.Click += new System.EventHandler(this.Btn_defaultClick);
			//
			// txt_url
			//
			this.txt_url.Location = new System.Drawing.Point(104, 138);
			this.txt_url.Name = "txt_url";
			this.txt_url.Size = new System.Drawing.Size(192, 17);
			this.txt_url.TabIndex = 4;
			this.txt_url.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Txt_urlLinkClicked);
			//
			// txt_key
			//
			this.txt_key.Location = new System.Drawing.Point(56, 24);
			this.txt_key.Name = "txt_key";
			this.txt_key.Size = new System.Drawing.Size(136, 16);
			this.txt_key.TabIndex = 5;
			//
			// btn_save
			//
			this.btn_save.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btn_save.Location = new System.Drawing.Point(112, 88);
			this.btn_save.Name = "btn_save";
			this.btn_save.TabIndex = 7;
			this.btn_save.Text = "Save";
			this.btn_save.Click += new System.EventHandler(this.Btn_saveClick);
			//
			// txt_version
			//
			this.txt_version.Location = new System.Drawing.Point(104, 52);
			this.txt_version.Name = "txt_version";
			this.txt_version.Size = new System.Drawing.Size(224, 17);
			this.txt_version.TabIndex = 6;
			//
			// lbl_date
			//
			this.lbl_date.AutoSize = true;
			this.lbl_date.Location = new System.Drawing.Point(8, 78);
			this.lbl_date.Name = "lbl_date";
			this.lbl_date.Size = new System.Drawing.Size(64, 17);
			this.lbl_date.TabIndex = 1;
			this.lbl_date.Text = "Driver date:";
			//
			// lbl_key
			//
			this.lbl_key.AutoSize = true;
			this.lbl_key.Location = new System.Drawing.Point(8, 24);
			this.lbl_key.Name = "lbl_key";
			this.lbl_key.Size = new System.Drawing.Size(26, 17);
			this.lbl_key.TabIndex = 1;
			this.lbl_key.Text = "Key:";
			//
			// btn_advanced
			//
			this.btn_advanced.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btn_advanced.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btn_advanced.Location = new System.Drawing.Point(300, 136);
			this.btn_advanced.Name = "btn_advanced";
			this.btn_advanced.Size = new System.Drawing.Size(32, 23);
			this.btn_advanced.TabIndex = 6;
			this.btn_advanced.Text = ">>";
			this.btn_advanced.Click += new System.EventHandler(this.Btn_advancedClick);
			//
			// txt_value
			//
			this.txt_value.Location = new System.Drawing.Point(56, 52);
			this.txt_value.Name = "txt_value";
			this.txt_value.Size = new System.Drawing.Size(132, 21);
			this.txt_value.TabIndex = 6;
			this.txt_value.Text = "";
			//
			// lbl_url
			//
			this.lbl_url.AutoSize = true;
			this.lbl_url.Location = new System.Drawing.Point(8, 138);
			this.lbl_url.Name = "lbl_url";
			this.lbl_url.Size = new System.Drawing.Size(94, 17);
			this.lbl_url.TabIndex = 9;
			this.lbl_url.Text = "Search at Google:";
			//
			// lbl_settings
			//
			this.lbl_settings.AutoSize = true;
			this.lbl_settings.Location = new System.Drawing.Point(360, 8);
			this.lbl_settings.Name = "lbl_settings";
			this.lbl_settings.Size = new System.Drawing.Size(81, 17);
			this.lbl_settings.TabIndex = 6;
			this.lbl_settings.Text = "Driver settings:";
			//
			// MainForm
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(350, 539);
			this.Controls.Add(this.lst_settings);
			this.Controls.Add(this.lbl_settings);
			this.Controls.Add(this.grp_editsetting);
			this.Controls.Add(this.grp_details);
			this.Controls.Add(this.trv_devices);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.Text = "DriverControl ALPHA3";
			this.Resize += new System.EventHandler(this.MainFormResize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainFormClosing);
			this.Load += new System.EventHandler(this.MainFormLoad);
			this.grp_details.ResumeLayout(false);
			this.grp_editsetting.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		
		/// <summary>
		/// Each class subkey becomes a root node. Its devices become children, named by friendly
		/// name or by DriverDesc, and a device whose name comes out "" is left out. A class that
		/// ends up with no children is removed.
		/// </summary>
		private void MainFormLoad(object sender, System.EventArgs e)
		{
			DriverControl.open_registry();
			string[] classes;
			classes = DriverControl.get_hardwareclasses();
			foreach (string hardwareclass in classes) {
				// An empty Device selects the class key itself, and an empty attribute name reads
				// that key's default (unnamed) value.
				trv_devices.Nodes.Add(DriverControl.get_value("", hardwareclass, ""));
				// Sorted is still false here, so Add appends and the new node is the last one.
				// Sorting is switched on only after the tree is filled.
				int n = trv_devices.Nodes.Count-1;
				string[] devices;
				devices = DriverControl.get_devices(hardwareclass);
				foreach (string device in devices) {
					string devicename;
					// DeviceNames is keyed by each instance's Driver value and is looked up here
					// as "class\device". A missing key gives null, which falls back to DriverDesc.
					devicename = DriverControl.get_devicename(hardwareclass + "\\" + device);
					if (devicename == null) {
						devicename = DriverControl.get_value("DriverDesc",hardwareclass,device);
					}
					string tag = hardwareclass + "\\" + device;
					if (devicename != "") {
						trv_devices.Nodes[n].Nodes.Add(devicename);
						// The Tag is the only link from a leaf to its driver key, and the later
						// handlers rely on it.
						trv_devices.Nodes[n].Nodes[trv_devices.Nodes[n].Nodes.Count-1].Tag = tag;
					}
				}
				// n is recomputed for each class, so removing the last node here leaves no stale
				// index behind.
				if (trv_devices.Nodes[n].Nodes.Count == 0) {
					trv_devices.Nodes[n].Remove();
				}
			}
			trv_devices.Sorted = true;
		}
		
		/// <summary>
		/// Because empty classes were removed, a node with no children is always a device leaf that
		/// carries a Tag. Key and value are cleared in both branches, so a value selected under one
		/// device cannot be saved to another.
		/// </summary>
		private void Trv_devicesAfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			lst_settings.Items.Clear();
			if (trv_devices.SelectedNode.Nodes.Count == 0) {
				string tag = trv_devices.SelectedNode.Tag.ToString();
				string[] args;
				args = tag.Split('\\');
				txt_device.Text = trv_devices.SelectedNode.Text;
				// Registry key names cannot contain '\', so the split yields exactly the class
				// (args[0]) and the device subkey (args[1]).
				txt_version.Text = DriverControl.get_value("DriverVersion", args[0], args[1]);
				txt_date.Text = DriverControl.get_value("DriverDate", args[0], args[1]);
				txt_manufacturer.Text = DriverControl.get_value("ProviderName", args[0], args[1]);
				txt_url.Text = "www.google.com";
				// Quotes the MatchingDeviceID with %22, while the link text shows only the site
				// name.
				txt_url.Tag = "http://www.google.com/search?q=%22" + DriverControl.get_value("MatchingDeviceID", args[0], args[1]) + "%22";
				string[] subkeys;
				subkeys = DriverControl.get_keynames(args[0], args[1]);
				foreach (string subkey in subkeys) {
					// GetValueNames lists the default value as "", and that entry is skipped.
					if (subkey != "") {
						lst_settings.Items.Add(subkey);
					}
				}
			}
			else {
				txt_device.Text = "";
				txt_version.Text = "";
				txt_date.Text = "";
				txt_manufacturer.Text = "";
				txt_url.Text = "";
			}
			txt_key.Text = "";
			txt_value.Text = "";
		}

		void Btn_advancedClick(object sender, System.EventArgs e)
		{
			// 356 and 572 are outer widths that hide or show the settings column at x=360. Any
			// other width counts as shown and is narrowed on the next click.
			if (this.Width == 356) {
				this.Width = 572;
				btn_advanced.Text = "<<";
			} else {
				this.Width = 356;
				btn_advanced.Text = ">>";
			}
		}
		
		/// <summary>
		/// Items.Clear in Trv_devicesAfterSelect leaves SelectedItem null, so a cleared list takes
		/// the else branch.
		/// </summary>
		void Lst_settingsSelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (trv_devices.SelectedNode.Nodes.Count == 0 && lst_settings.SelectedItem != null) {
				string tag = trv_devices.SelectedNode.Tag.ToString();
				string[] args;
				args = tag.Split('\\');
				txt_key.Text = lst_settings.SelectedItem.ToString();
				txt_value.Text = DriverControl.get_value(txt_key.Text, args[0], args[1]);
			}
			else {
				txt_key.Text = "";
				txt_value.Text = "";
			}
		}
		
		/// <summary>
		/// Rereads the stored value into the box, which throws away unsaved edits.
		/// </summary>
		void Btn_defaultClick (object sender, System.EventArgs e)
		{
			Lst_settingsSelectedIndexChanged(sender, e);
		}
		
		void Btn_saveClick (object sender, System.EventArgs e)
		{
			// An empty txt_key means no value is selected. Nothing is written unless the user
			// confirms.
			if (txt_key.Text != "" && MessageBox.Show("Do you want to save this change?", this.Text, System.Windows.Forms.MessageBoxButtons.YesNo) == DialogResult.Yes) {
				string tag = trv_devices.SelectedNode.Tag.ToString();
				string[] args;
				args = tag.Split('\\');
				// The value keeps its registry type, and a failed write is told to the user.
				if (!DriverControl.set_value(txt_key.Text, txt_value.Text, args[0], args[1])) {
					MessageBox.Show("The change could not be saved.", this.Text);
				}
			}
		}
		
		void MainFormClosing (object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Hides the tray icon on close so it does not remain after the window is gone.
			tray.Visible = false;
		}
		
		/// <summary>
		/// Undoes MainFormResize: the window comes back and the tray icon is hidden.
		/// </summary>
		void TrayClick (object sender, System.EventArgs e)
		{
			this.Show();
			this.WindowState = FormWindowState.Normal;
			this.Show();
			tray.Visible = false;
		}
		
		void MainFormResize(object sender, System.EventArgs e)
		{
			// Only minimizing hides the form, and the window title becomes the tray tooltip.
			if (this.WindowState == FormWindowState.Minimized) {
				tray.Text = this.Text;
				tray.Visible = true;
				this.Hide();
			}
		}
		
		void Txt_urlLinkClicked (object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			string url = txt_url.Tag.ToString();
			// Encodes '&' so it stays inside the q parameter instead of starting a new query
			// field: "A&B" becomes "A%26B".
			url = url.Replace("&","%26");
			System.Diagnostics.Process.Start(url);
		}
	}
	
	/// <summary>
	/// Static registry access rooted at the Control\Class key. RegSubKey is shared, gets
	/// overwritten by every call and is closed once read.
	/// </summary>
	public class DriverControl
	{
		private static RegistryPermission RegPerm;
		private static string RegPath;
		/// <summary>
		/// Opened read-only by open_registry. Every other path is opened relative to it, except the
		/// Enum walk.
		/// </summary>
		private static RegistryKey RegKey;
		private static RegistryKey RegSubKey;
		/// <summary>
		/// Maps a Driver value to its FriendlyName. StringDictionary ignores case in keys and
		/// returns null for a missing key.
		/// </summary>
		private static StringDictionary DeviceNames;
		
		/// <summary>
		/// Must run before any other member of this class.
		/// </summary>
		public static void open_registry()
		{
			RegPath = "SYSTEM\\CurrentControlSet\\Control\\Class";
			RegPerm = new RegistryPermission(RegistryPermissionAccess.AllAccess,"SYSTEM\\CurrentControlSet\\Control");
			RegKey = Registry.LocalMachine.OpenSubKey(RegPath);
			get_devicenames();
		}
			
		public static string[] get_hardwareclasses()
		{
			return RegKey.GetSubKeyNames();
		}

		public static string[] get_devices(string HardwareClass)
		{
			RegSubKey = RegKey.OpenSubKey(HardwareClass);
			string[] devices = RegSubKey.GetSubKeyNames();
			RegSubKey.Close();
			return devices;
		}
		
		/// <summary>
		/// Walks three levels below Enum and records Driver to FriendlyName for each instance that
		/// has both values. Add throws if two instances share a Driver value (case ignored), and
		/// nothing here catches it.
		/// </summary>
		private static void get_devicenames()
		{
			DeviceNames = new StringDictionary();
			RegSubKey = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum");
			string[] subkeys1;
			string[] subkeys2;
			string[] subkeys3;
			string driver;
			string friendlyname;
			subkeys1 = RegSubKey.GetSubKeyNames();
			RegSubKey.Close();
			foreach (string subkey1 in subkeys1) {
				RegSubKey = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum\\" + subkey1);
				subkeys2 = RegSubKey.GetSubKeyNames();
				RegSubKey.Close();
				foreach (string subkey2 in subkeys2) {
					RegSubKey = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum\\" + subkey1 + "\\" + subkey2);
					subkeys3 = RegSubKey.GetSubKeyNames();
					RegSubKey.Close();
					foreach (string subkey3 in subkeys3) {
						RegSubKey = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum\\" + subkey1 + "\\" + subkey2 + "\\" + subkey3);
						driver = "";
						friendlyname = "";
						try {
							// If either value is missing, GetValue returns null and ToString
							// throws. The catch then leaves at least one string empty, so the
							// instance is skipped.
							driver = RegSubKey.GetValue("Driver").ToString();
							friendlyname = RegSubKey.GetValue("FriendlyName").ToString();
						}
						catch {
						}
						// Each instance key is closed before the next one opens, because all of
						// them share RegSubKey.
						RegSubKey.Close();
						if (driver != "" && friendlyname != "") {
							DeviceNames.Add(driver, friendlyname);
						}
					}
				}
			}
		}
			
		/// <summary>
		/// Returns null when no instance named this driver.
		/// </summary>
		public static string get_devicename(string Driver)
		{
			return DeviceNames[Driver];
		}
			
		/// <summary>
		/// Value names of the driver key, or of the class key when Device is "".
		/// </summary>
		public static string[] get_keynames(string HardwareClass, string Device)
		{
			string keypath = HardwareClass;
			if (Device != "") {
				keypath = keypath + "\\" + Device;
			}
			RegSubKey = RegKey.OpenSubKey(keypath);
			string[] names = RegSubKey.GetValueNames();
			RegSubKey.Close();
			return names;
		}
			
		/// <summary>
		/// Returns "" when the key or value is missing. An empty Device means the class key itself.
		/// Binary values read as hex bytes joined by '-', multi-string values as their strings joined
		/// by ',', and environment names are left unexpanded, so that set_value writes back the same.
		/// </summary>
		public static string get_value(string Attrib, string HardwareClass, string Device)
		{
			try {
				string keypath = HardwareClass;
				if (Device != "") {
					keypath = keypath + "\\" + Device;
				}
				RegSubKey = RegKey.OpenSubKey(keypath);
				object value = RegSubKey.GetValue(Attrib, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
				RegSubKey.Close();
				if (value is byte[]) {
					return BitConverter.ToString((byte[])value);
				}
				if (value is string[]) {
					return String.Join(",", (string[])value);
				}
				// A missing value makes value null, so ToString throws and the catch returns "". A
				// DWord arrives as int, so 0xFFFFFFFF reads as "-1", and set_value parses it back
				// to -1.
				return value.ToString();
			}
			catch {
				return "";
			}
		}

		/// <summary>
		/// Returns true only when the write completed. GetValueKind throws for a value that does
		/// not exist, so only existing values can be changed.
		/// </summary>
		public static bool set_value(string Attrib, string Value, string HardwareClass, string Device)
		{
			try {
				string keypath = HardwareClass;
				if (Device != "") {
					keypath = keypath + "\\" + Device;
				}
				// Opened writable. The catch turns access denial, or text that does not fit the
				// value's type, into a false return.
				RegSubKey = RegKey.OpenSubKey(keypath,true);
				// The text is read back in get_value's form as the type the value already has.
				RegistryValueKind kind = RegSubKey.GetValueKind(Attrib);
				object data = Value;
				switch (kind) {
					case RegistryValueKind.DWord:
						// int.Parse takes the decimal text get_value produced. Text that does not
						// parse throws and becomes false.
						data = int.Parse(Value);
						break;
					case RegistryValueKind.QWord:
						data = long.Parse(Value);
						break;
					case RegistryValueKind.Binary:
						// "0A-FF" becomes the bytes 0x0A and 0xFF, each two-digit part read as
						// hex.
						data = Array.ConvertAll(Value.Split(new char[] {'-'}, StringSplitOptions.RemoveEmptyEntries), b => Convert.ToByte(b, 16));
						break;
					case RegistryValueKind.MultiString:
						// Empty entries are dropped, so "a,,b" is written as two strings.
						data = Value.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
						break;
				}
				// String and expandable-string values fall through the switch unchanged, and every
				// value is written back with the kind it already had.
				RegSubKey.SetValue(Attrib, data, kind);
				RegSubKey.Close();
				return true;
			}
			catch {
				return false;
			}
		}
	}
}
