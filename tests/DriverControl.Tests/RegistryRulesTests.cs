/*
 * Calls DriverControl's static registry helpers directly against the stub registry copy. A missing
 * value or key reads as an empty string, and a write to a missing instance returns false. An
 * instance without a FriendlyName yields a null name.
 */
using Xunit;

namespace DriverControl.Tests
{
	public class RegistryRulesTests
	{
		const string Display = "{4d36e968-e325-11ce-bfc1-08002be10318}";

		public RegistryRulesTests()
		{
			// The constructor runs before each fact, so open_registry is always called first.
			Ui.OpenRegistry();
		}

		[Fact]
		public void Get_value_returns_empty_for_a_missing_value_or_key()
		{
			Assert.Equal("", DriverControl.get_value("NoSuchValue", Display, "0000"));
			Assert.Equal("", DriverControl.get_value("DriverDesc", Display, "9999"));
		}

		[Fact]
		public void Set_value_fails_where_the_key_does_not_exist()
		{
			Assert.False(DriverControl.set_value("DriverDesc", "x", Display, "9999"));
		}

		[Fact]
		public void An_enum_instance_without_a_friendly_name_names_nothing()
		{
			// Enum's PCI\VEN_8086&DEV_2415 instance has Driver {4d36e96c-...}\0000 and no FriendlyName.
			Assert.Null(DriverControl.get_devicename("{4d36e96c-e325-11ce-bfc1-08002be10318}\\0000"));
		}
	}
}
