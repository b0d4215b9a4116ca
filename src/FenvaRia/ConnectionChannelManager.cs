/*
 * Keeps at most one communication channel and builds it from a channel type and a string parameter
 * dictionary. CreateConnection closes the current connection before making a new one, so callers
 * such as the device detector can re-create a channel repeatedly without closing it first.
 * ActConnection exposes the result to whoever starts the plugin.
 */
using IXVEFENCommunicationInterfaces;
using TCPChannel = IXVEFENCommunicationInterfaces.TCPChannel;
using System.Collections.Generic;

namespace FenvaRia
{
    public class ConnectionChannelManager
    {
        private IConnection _actconnection;

        public ConnectionChannelManager()
        {
            _actconnection = null;
        }

        public IConnection ActConnection { get => _actconnection; }

        public IConnection CreateConnection(CommunicationChannels channel, Dictionary<string, string> channelparameters, bool connectOnCreate = false)
        {
            // Closes the old connection but keeps its reference; the next line drops it so that an
            // unhandled channel type leaves ActConnection null.
            CloseConnection();
            _actconnection = null;
            switch (channel)
            {
                case CommunicationChannels.MODEM:
                    _actconnection = new ChannelCSD();
                    break;
                case CommunicationChannels.SERIAL:
                    _actconnection = new ChannelSerial();
                    break;
                // Both SNMP variants connect here whatever connectOnCreate says; with
                // connectOnCreate true, Connect is called a second time below.
                case CommunicationChannels.SNMPV2:
                    _actconnection = new ChannelSNMP();
                    _actconnection.Connect(channelparameters);
                    break;
                case CommunicationChannels.SNMPV3:
                    _actconnection = new ChannelSNMP();
                    _actconnection.Connect(channelparameters);
                    break;
                case CommunicationChannels.TCPIP:
                    _actconnection = new TCPChannel.ChannelTCPSNMP();
                    break;
                // USB, REVERSETCPIP and any other value create nothing, so the method returns
                // null.
                case CommunicationChannels.USB:
                    break;
                case CommunicationChannels.REVERSETCPIP:
                    break;
                default:
                    break;
            }
            if (connectOnCreate)
            {
                _actconnection?.Connect(channelparameters);
            }
            return _actconnection;
        }
        public bool CloseConnection()
        {
            // Closing keeps the reference, so ActConnection returns the closed object until
            // CreateConnection replaces it.
            if (_actconnection != null)
            {
                return _actconnection.Close();
            }
            return true;
        }

        public bool CheckConnection()
        {
            if (_actconnection != null)
            {
                return _actconnection.IsConnected();
            }
            return false;
        }

        /// <summary>
        /// The new serial channel is connected but not stored in _actconnection; only the result of
        /// Connect is returned.
        /// </summary>
        private bool CreateSerialConnection(Dictionary<string, string> connectionparameters)
        {
            CloseConnection();
            IConnection connection = new ChannelSerial();
            return connection.Connect(connectionparameters);
        }
    }
}
