using System.Collections.Generic;
using FenvaRia;
using IXVEFENCommunicationInterfaces;
using Xunit;

namespace FenvaRia.Tests
{
    public class DirectDeviceDetectorTests
    {
        [Fact]
        public void StartDetectAsksThePluginsThatFitTheTargetAndChannel()
        {
            var manager = new PluginManager();
            manager.LoadStaticPlugins();
            var detector = new DirectDeviceDetector();
            var channels = new ConnectionChannelManager();
            // No DEVICEDATA: the stand-in link names no device, so the search finds none and runs on.
            var parameters = new Dictionary<string, string> { { "IP", "127.0.0.1" }, { "PORT", "161" } };
            try
            {
                Assert.True(detector.StartDetect(channels, CommunicationChannels.SNMPV2, parameters, manager.AvailablePlugins, "ANY"));
                Assert.Equal(28, detector.DetectMessages.Count);

                // "BRTM19" is in the names of BRTM19V2 and BRTM19V1 only.
                Assert.True(detector.StartDetect(channels, CommunicationChannels.SNMPV2, parameters, manager.AvailablePlugins, "BRTM19"));
                Assert.Equal(2, detector.DetectMessages.Count);

                // No plugin supports UDP.
                Assert.False(detector.StartDetect(channels, CommunicationChannels.UDP, parameters, manager.AvailablePlugins, "BRTM24"));
                Assert.Null(detector.DetectMessages);

                Assert.False(detector.StartDetect(channels, CommunicationChannels.SNMPV2, parameters, manager.AvailablePlugins, "NOSUCH"));
                Assert.Null(detector.DetectMessages);
            }
            finally
            {
                detector.StopDetect();
            }
        }
    }
}
