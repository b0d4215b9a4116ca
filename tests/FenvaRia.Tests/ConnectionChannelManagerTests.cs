using System.Collections.Generic;
using FenvaRia;
using IXVEFENCommunicationInterfaces;
using Xunit;

namespace FenvaRia.Tests
{
    public class ConnectionChannelManagerTests
    {
        [Fact]
        public void CreateConnectionConnectsByChannelAndClosesThePreviousOne()
        {
            var manager = new ConnectionChannelManager();
            var parameters = new Dictionary<string, string> { { "IP", "127.0.0.1" }, { "PORT", "161" } };

            // With no link yet, CheckConnection is false, but CloseConnection still reports
            // success.
            Assert.False(manager.CheckConnection());
            Assert.True(manager.CloseConnection());

            var snmp = manager.CreateConnection(CommunicationChannels.SNMPV2, parameters);
            Assert.True(manager.CheckConnection());
            Assert.True(manager.CreateConnection(CommunicationChannels.SNMPV3, parameters).IsConnected());
            // Opening the SNMPV3 link closed the SNMPV2 one that was held before.
            Assert.False(snmp.IsConnected());

            // A serial link comes up only when the third argument is true; SNMP links need no such
            // flag.
            Assert.False(manager.CreateConnection(CommunicationChannels.SERIAL, parameters).IsConnected());
            Assert.True(manager.CreateConnection(CommunicationChannels.SERIAL, parameters, true).IsConnected());

            Assert.True(manager.CloseConnection());
            Assert.False(manager.CheckConnection());

            Assert.Null(manager.CreateConnection(CommunicationChannels.USB, parameters, true));
            Assert.Null(manager.CreateConnection(CommunicationChannels.REVERSETCPIP, parameters, true));
            // After the close and the two refused channels, no link is held.
            Assert.Null(manager.ActConnection);
        }
    }
}
