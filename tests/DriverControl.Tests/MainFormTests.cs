/*
 * Drives MainForm through its named controls the way a user would, then checks what it shows and
 * what it writes to the registry copy that Ui points Mono at. Each fact gets its own window,
 * because the field initializer runs for every test instance, and Dispose closes it afterwards.
 * Tests pick a tree node first and then a setting, since the setting list only fills once a device
 * is chosen. The save test reads values back from HKLM, so it relies on the stub data, such as
 * VideoMemory being 64 under 0001.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace DriverControl.Tests
{
	public class MainFormTests : IDisposable
	{
		/// <summary>
		/// Full HKLM path of the class key; its subkeys 0000 and 0001 are the two device instances
		/// the save test reads back.
		/// </summary>
		const string Display = "SYSTEM\\CurrentControlSet\\Control\\Class\\{4d36e968-e325-11ce-bfc1-08002be10318}";
		/// <summary>
		/// Ui.Show pumps messages for 300 ms so the window is laid out before a test touches it.
		/// </summary>
		readonly MainForm form = Ui.Show(new MainForm());

		public void Dispose()
		{
			form.Close();
			form.Dispose();
		}

		T Find<T>(string name) where T : Control
		{
			return Ui.Find<T>(form, name);
		}

		void Select(string node)
		{
			TreeView tree = Find<TreeView>("trv_devices");
			// Looks only at class nodes and their direct children, and Single throws unless
			// exactly one node has this text.
			tree.SelectedNode = tree.Nodes.Cast<TreeNode>().SelectMany(c => new[] { c }.Concat(c.Nodes.Cast<TreeNode>())).Single(n => n.Text == node);
		}

		void Select(string node, string setting)
		{
			Select(node);
			ListBox settings = Find<ListBox>("lst_settings");
			settings.SelectedItem = setting;
		}

		string[] Details()
		{
			// Kept in the same order as the expected arrays: device, version, date, manufacturer,
			// url.
			return new[] { "txt_device", "txt_version", "txt_date", "txt_manufacturer", "txt_url" }.Select(name => Find<Control>(name).Text).ToArray();
		}

		[Fact]
		public void Selecting_a_device_shows_its_details_and_search_link_and_a_class_empties_them()
		{
			Select("Sample VGA Adapter");
			Assert.Equal(new[] { "Sample VGA Adapter", "6.14.10.6545", "3-14-2005", "Sample Graphics", "www.google.com" }, Details());
			// The link shows the site text, while its Tag holds a search URL for the quoted
			// MatchingDeviceID.
			Assert.Equal("http://www.google.com/search?q=%22PCI\\VEN_10DE&DEV_0110%22", Find<LinkLabel>("txt_url").Tag);
			Select("Display adapters");
			// Selecting a class node clears all five fields.
			Assert.Equal(new[] { "", "", "", "", "" }, Details());
		}

		[Fact]
		public void Selecting_a_device_lists_its_settings_and_a_setting_shows_its_value()
		{
			Select("Sample VGA Adapter");
			Assert.Equal(new[] { "DriverDate", "DriverDesc", "DriverVersion", "InstalledDisplayDrivers", "MatchingDeviceID", "ProviderName" }, Find<ListBox>("lst_settings").Items.Cast<string>());
			Select("Sample VGA Adapter", "ProviderName");
			Assert.Equal("ProviderName", Find<Label>("txt_key").Text);
			Assert.Equal("Sample Graphics", Find<TextBox>("txt_value").Text);
		}

		[Fact]
		public void Default_puts_the_stored_value_back()
		{
			Select("Sample VGA Adapter", "ProviderName");
			Find<TextBox>("txt_value").Text = "edited";
			// Default reloads the value from the registry and discards the edit.
			Find<Button>("btn_default").PerformClick();
			Assert.Equal("Sample Graphics", Find<TextBox>("txt_value").Text);
		}

		[Fact]
		public void Save_asks_and_writes_the_value_in_its_own_type_only_when_answered_yes()
		{
			Button save = Find<Button>("btn_save");
			Select("Sample TV Output", "VideoMemory");
			Find<TextBox>("txt_value").Text = "128";
			Assert.Equal("Do you want to save this change?", Ui.Answer("No", save.PerformClick));
			// Answering No leaves the stored integer at 64, and Yes then writes 128 as an integer
			// rather than the typed string.
			Assert.Equal(64, Registry.LocalMachine.OpenSubKey(Display + "\\0001").GetValue("VideoMemory"));
			Assert.Equal("Do you want to save this change?", Ui.Answer("Yes", save.PerformClick));
			Assert.Equal(128, Registry.LocalMachine.OpenSubKey(Display + "\\0001").GetValue("VideoMemory"));

			Select("Sample TV Output", "HardwareInformation.MemorySize");
			// Binary values are shown as hyphen-separated hex bytes and parsed back into four
			// bytes on save.
			Assert.Equal("00-00-00-04", Find<TextBox>("txt_value").Text);
			Find<TextBox>("txt_value").Text = "00-00-00-08";
			Ui.Answer("Yes", save.PerformClick);
			Assert.Equal(new byte[] { 0, 0, 0, 8 }, Registry.LocalMachine.OpenSubKey(Display + "\\0001").GetValue("HardwareInformation.MemorySize"));
			Select("Sample TV Output", "InstalledDisplayDrivers");
			// Multi-string values are shown comma-joined and split back into an array on save.
			Assert.Equal("sampletv,sampletvx", Find<TextBox>("txt_value").Text);
			Ui.Answer("Yes", save.PerformClick);
			Assert.Equal(new[] { "sampletv", "sampletvx" }, Registry.LocalMachine.OpenSubKey(Display + "\\0001").GetValue("InstalledDisplayDrivers"));

			Select("Sample VGA Adapter");
			Find<TextBox>("txt_value").Text = "written";
			// With no setting selected, save asks nothing, so Answer returns null and the key's
			// default value stays unchanged.
			Assert.Null(Ui.Answer("Yes", save.PerformClick));
			Assert.Equal("samplevga.inf", Registry.LocalMachine.OpenSubKey(Display + "\\0000").GetValue(""));
		}

		[Fact]
		public void Advanced_widens_and_narrows_the_window()
		{
			Button advanced = Find<Button>("btn_advanced");
			// Mono opens the form wider than 356, so the first click collapses it.
			advanced.PerformClick();
			Assert.Equal((356, ">>"), (form.Width, advanced.Text));
			advanced.PerformClick();
			Assert.Equal((572, "<<"), (form.Width, advanced.Text));
			advanced.PerformClick();
			Assert.Equal((356, ">>"), (form.Width, advanced.Text));
		}

		static void Minimize(MainForm window)
		{
			window.WindowState = FormWindowState.Minimized;
			// Hiding after a minimize does not happen at once, so messages are pumped until
			// Visible turns false or ten seconds pass.
			Ui.Until(() => !window.Visible);
		}

		[Fact]
		public void Minimizing_moves_the_window_to_the_tray_and_a_click_or_closing_hides_the_icon()
		{
			Minimize(form);
			Assert.False(form.Visible);
			Assert.True(form.tray.Visible);
			Assert.Equal(form.Text, form.tray.Text);
			// Reflection calls the protected OnClick, since NotifyIcon has no public way to raise
			// a click.
			Ui.Click(form.tray);
			Assert.False(form.tray.Visible);

			// A second form checks that closing while minimized also hides its icon.
			MainForm other = Ui.Show(new MainForm());
			Minimize(other);
			other.Close();
			Assert.False(other.tray.Visible);
		}
	}
}
