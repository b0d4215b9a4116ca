/*
 * Checks that PluginManager loads its built-in plugins and that GetSubModule chooses a plugin by
 * the device name in the DEVICEDATA entry, before the colon, returning null when no plugin
 * supports that name.
 */
using System.Collections.Generic;
using FenvaRia;
using IXVEFENPluginInterfaces;
using Xunit;

namespace FenvaRia.Tests
{
    public class PluginManagerTests
    {
        [Fact]
        public void LoadsEveryPluginAndPicksTheSubModuleThatDeviceDataNames()
        {
            var manager = new PluginManager();

            // The count returned by LoadStaticPlugins is expected to match AvailablePlugins.Count,
            // 28 in both.
            Assert.Equal(28, manager.LoadStaticPlugins());
            Assert.Equal(28, manager.AvailablePlugins.Count);

            // For "BRTM24:12345" the module must be an IPlugin whose first supported device is
            // named BRTM24.
            var module = manager.GetSubModule(new Dictionary<string, string> { { "DEVICEDATA", "BRTM24:12345" } });
            var plugin = Assert.IsAssignableFrom<IPlugin>(module);
            Assert.Equal("BRTM24", plugin.GetSupportedDevices()[0].DeviceName);

            // On a tie the plugin loaded earlier wins: BRTM19V2 is loaded before BRTM19V1.
            var tie = manager.GetSubModule(new Dictionary<string, string> { { "DEVICEDATA", "BRTM19:1" } });
            Assert.Equal("BRTM19V2", ((IPlugin)tie).GetSupportedDevices()[0].DeviceName);

            // An unknown device name gives null rather than an exception.
            Assert.Null(manager.GetSubModule(new Dictionary<string, string> { { "DEVICEDATA", "NOSUCH:1" } }));
        }
    }
}
