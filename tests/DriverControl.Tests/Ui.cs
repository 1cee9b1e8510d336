using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DriverControl.Tests
{
	/// <summary>
	/// Points Mono's registry at a fresh copy of stubs/registry, and drives forms as a user would.
	/// </summary>
	static class Ui
	{
		static Ui()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(dir, "stubs/registry"))) {
				dir = Path.GetDirectoryName(dir);
			}
			string copy = Path.Combine(Path.GetTempPath(), "drivercontrol-registry-" + Guid.NewGuid());
			foreach (string file in Directory.GetFiles(Path.Combine(dir, "stubs/registry"), "*", SearchOption.AllDirectories)) {
				string target = copy + file.Substring(dir.Length + "stubs/registry".Length + 1);
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target);
			}
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", copy);
		}

		public static void OpenRegistry()
		{
			DriverControl.open_registry();
		}

		public static T Show<T>(T form) where T : Form
		{
			form.Show();
			Until(() => false, 300);
			return form;
		}

		/// <summary>Pumps the message queue until done, or the time runs out.</summary>
		public static void Until(Func<bool> done, int milliseconds = 10000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (!done() && DateTime.Now < end) {
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
		}

		public static T Find<T>(Form form, string name) where T : Control
		{
			return (T)form.Controls.Find(name, true).Single();
		}

		/// <summary>Runs a program's Main, checks its window once it is up, then closes it.</summary>
		public static void RunMain(Action main, Action<Form> check)
		{
			Exception failure = null;
			Timer timer = new Timer { Interval = 500 };
			timer.Tick += delegate {
				timer.Stop();
				Form form = Application.OpenForms[0];
				try {
					check(form);
				} catch (Exception e) {
					failure = e;
				}
				form.Close();
			};
			timer.Start();
			main();
			timer.Dispose();
			if (failure != null) {
				throw failure;
			}
		}

		/// <summary>
		/// Does act and presses the button named answer on the message box it shows, and OK on a
		/// notice that follows. Returns the first box's question, or null when act asked nothing.
		/// </summary>
		public static string Answer(string answer, Action act)
		{
			string question = null;
			Timer timer = new Timer { Interval = 200 };
			timer.Tick += delegate {
				Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
				if (box != null) {
					question = question ?? (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
					box.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == answer || b.Text.Replace("&", "") == "OK").PerformClick();
				}
			};
			timer.Start();
			act();
			timer.Dispose();
			return question;
		}

		public static void Click(NotifyIcon tray)
		{
			typeof(NotifyIcon).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tray, new object[] { EventArgs.Empty });
		}
	}
}
