/*
 * Starts the program through MainForm.Main and checks the device tree once the window is up. Class
 * names form the top level, with named devices beneath them.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace DriverControl.Tests
{
	public class StartTests
	{
		[Fact]
		public void Main_fills_the_tree_with_named_devices_by_class()
		{
			// The lambda adapts Main's string-array signature to the Action that RunMain takes.
			Ui.RunMain(() => MainForm.Main(new string[0]), form => {
				TreeView tree = Ui.Find<TreeView>(form, "trv_devices");
				Assert.Equal(new[] { "Display adapters", "Sound, video and game controllers" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
				// 0001 is named by its Enum FriendlyName, 0000 by DriverDesc, 0002 has no name.
				Assert.Equal(new[] { "Sample TV Output", "Sample VGA Adapter" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
				Assert.Equal(new[] { "Sample Audio Device" }, tree.Nodes[1].Nodes.Cast<TreeNode>().Select(n => n.Text));
			});
		}
	}
}
