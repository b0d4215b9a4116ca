using System.Collections.Generic;
using FenvaRia;
using System.Threading;
using IXVEFENCommunicationInterfaces;
using IXVEFENCommunicationInterfaces.TCPChannel;
using Xunit;

namespace FenvaRia.Tests
{
    public class DirectDeviceDetectorTests
    {
        [Fact]
        public void StartDetectAsksThePluginsThatFitTheTargetAndChannel()
        {
            var manager = new PluginManager();
            // StartDetect picks its plugins from the AvailablePlugins list that this call fills.
            manager.LoadStaticPlugins();
            var detector = new DirectDeviceDetector();
            var channels = new ConnectionChannelManager();
            // No DEVICEDATA: the stand-in link names no device, so the search finds none and runs on.
            var parameters = new Dictionary<string, string> { { "IP", "127.0.0.1" }, { "PORT", "161" } };
            try
            {
                Assert.True(detector.StartDetect(channels, CommunicationChannels.SNMPV2, parameters, manager.AvailablePlugins, "ANY"));
                // With "ANY", every plugin that supports SNMPV2 adds its detect message, and the
                // test expects 28 of them.
                Assert.Equal(28, detector.DetectMessages.Count);

                // "BRTM19" is in the names of BRTM19V2 and BRTM19V1 only.
                Assert.True(detector.StartDetect(channels, CommunicationChannels.SNMPV2, parameters, manager.AvailablePlugins, "BRTM19"));
                Assert.Equal(2, detector.DetectMessages.Count);

                // No plugin supports UDP.
                Assert.False(detector.StartDetect(channels, CommunicationChannels.UDP, parameters, manager.AvailablePlugins, "BRTM24"));
                // When StartDetect fails, it leaves no messages behind from the previous search.
                Assert.Null(detector.DetectMessages);

                // A target that no plugin name contains fails the same way as a channel that no
                // plugin supports.
                Assert.False(detector.StartDetect(channels, CommunicationChannels.SNMPV2, parameters, manager.AvailablePlugins, "NOSUCH"));
                Assert.Null(detector.DetectMessages);
            }
            finally
            {
                // The search runs on because it finds no device, so it is stopped here even if an
                // assert throws.
                detector.StopDetect();
            }
        }

        [Fact]
        public void NmsSearchWhoseTargetFitsNoPluginKeepsPolling()
        {
            var manager = new PluginManager();
            manager.LoadStaticPlugins();
            var secondCycle = new ManualResetEventSlim();
            // The callback gets the count of finished polling cycles and sets the event on the
            // second one.
            var detector = new DirectDeviceDetector((cycles, o) => { if (cycles >= 2) secondCycle.Set(); });
            // Neither DEVICEDATA nor a target type: no plugin is chosen from the parameters.
            var parameters = new Dictionary<string, string> { { ChannelTCPSNMP.AddressIP, "127.0.0.1" }, { ChannelTCPSNMP.Port, "5100" } };
            try
            {
                // StartDetect succeeds on the NMS keys alone, even though no plugin is chosen from
                // these parameters.
                Assert.True(detector.StartDetect(new ConnectionChannelManager(), CommunicationChannels.TCPIP, parameters, manager.AvailablePlugins, "ANY"));
                // A second cycle within 5000 ms shows that the search did not end after the first
                // cycle found nothing.
                Assert.True(secondCycle.Wait(5000));
            }
            finally
            {
                detector.StopDetect();
            }
        }
    }
}
