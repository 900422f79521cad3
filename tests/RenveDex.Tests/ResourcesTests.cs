/*
 * Checks that the generated Resources properties return embedded text and an icon, and that
 * ConfigManager's environment follows the relay_url it is given; the Theory swaps in a Settings
 * mock and restores it in a finally block, so each case starts from the default settings.
 */
using System.Drawing;
using RenveDex.Managers;
using RenveDex.Properties;
using Xunit;

namespace RenveDex.Tests
{
    public class ResourcesTests
    {
        // The designer pieces of Resources read the embedded RenveDex.Properties.Resources manifest.
        [Fact]
        public void DesignerPropertiesReadTheEmbeddedResources()
        {
            Assert.Equal("View Shared Screen", Resources.TextBlockViewSharedScreen);

            Icon icon = Resources.EvmevoIcon;
            Assert.NotNull(icon);
            Assert.Equal(16, icon.Width);
        }

        // ConfigManager.GetEnvironment reads the first label of the relay_url host.
        [Theory]
        [InlineData("https://api.evmevo.com", ConfigManager.Environment.Production)]
        [InlineData("https://stage.evmevo.com", ConfigManager.Environment.Staging)]
        [InlineData("https://integration.evmevo.com/", ConfigManager.Environment.Integration)]
        [InlineData("http://127.0.0.1:8080", ConfigManager.Environment.Unknown)]
        public void RelayUrlHostGivesTheEnvironment(string relayUrl, ConfigManager.Environment expected)
        {
            var settings = new Settings();
            settings["relay_url"] = relayUrl;
            ConfigManager.SetMock(settings);
            try
            {
                Assert.Equal(expected, ConfigManager.GetEnvironment());
            }
            finally
            {
                // Resetting in finally keeps a failed assertion from leaving the mock in place for
                // later tests.
                ConfigManager.ResetMock();
            }
            // Confirms the reset took effect: the default settings resolve to Production whatever
            // the case's URL was.
            Assert.Equal(ConfigManager.Environment.Production, ConfigManager.GetEnvironment());
        }
    }
}
