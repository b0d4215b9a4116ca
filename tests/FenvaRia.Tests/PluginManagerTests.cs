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

            Assert.Equal(28, manager.LoadStaticPlugins());
            Assert.Equal(28, manager.AvailablePlugins.Count);

            var module = manager.GetSubModule(new Dictionary<string, string> { { "DEVICEDATA", "BRTM24:12345" } });
            var plugin = Assert.IsAssignableFrom<IPlugin>(module);
            Assert.Equal("BRTM24", plugin.GetSupportedDevices()[0].DeviceName);

            Assert.Null(manager.GetSubModule(new Dictionary<string, string> { { "DEVICEDATA", "NOSUCH:1" } }));
        }
    }
}
