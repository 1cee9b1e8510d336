/*
 * Checks the options window, Form1, both when it is started through its Main and when it is shown
 * directly. The second case ticks and unticks the tray box and checks that the form's NotifyIcon
 * follows.
 */
using System.Linq;
using System.Windows.Forms;
using DriverUpdater;
using Xunit;

namespace DriverControl.Tests
{
	public class OptionsTests
	{
		[Fact]
		public void Main_opens_the_options_with_only_the_tray_box_enabled()
		{
			Ui.RunMain(Form1.Main, form => {
				CheckBox[] boxes = form.Controls.OfType<CheckBox>().ToArray();
				Assert.Equal(4, boxes.Length);
				// Of the four check boxes, only chk_tray is enabled.
				Assert.Equal(new[] { "chk_tray" }, boxes.Where(box => box.Enabled).Select(box => box.Name));
			});
		}

		[Fact]
		public void Ticking_show_in_system_tray_shows_the_icon_and_unticking_hides_it()
		{
			Form1 form = Ui.Show(new Form1());
			CheckBox tray = Ui.Find<CheckBox>(form, "chk_tray");
			tray.Checked = true;
			Assert.True(form.tray.Visible);
			tray.Checked = false;
			Assert.False(form.tray.Visible);
			form.Close();
		}
	}
}
