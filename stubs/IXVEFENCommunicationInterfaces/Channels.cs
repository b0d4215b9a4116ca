// Stand-in for the maker's communication library, which can't be had: only the members FenvaRia
// calls. These machines have no link to a device, so every channel shares one stand-in base.
using System.Collections.Generic;

namespace IXVEFENCommunicationInterfaces
{
    /// <summary>
    /// Tab and page indexes are cast to this enum, so the order is fixed.
    /// </summary>
    public enum CommunicationChannels
    {
        SERIAL,
        MODEM,
        TCPIP,
        UDP,
        SNMPV2,
        SNMPV3,
        USB,
        REVERSETCPIP,
        NMSTCP,
    }

    public interface IConnection
    {
        bool Connect(Dictionary<string, string> parameters);
        bool Close();
        bool IsConnected();
        bool Read(List<object> request, out List<object> data);
        Dictionary<string, string> GetConnectionParameters();
    }

    /// <summary>
    /// Stands in for the link to a device: Connect keeps the parameters, and Read answers each
    /// requested key with the value those parameters hold for it, so the device at the other end
    /// is the one the parameters name (DEVICEDATA=TYPE:SERIAL, or the NMS target).
    /// </summary>
    public abstract class ChannelStandIn : IConnection
    {
        private Dictionary<string, string> _parameters;
        private bool _connected;

        public bool Connect(Dictionary<string, string> parameters)
        {
            _parameters = parameters;
            _connected = parameters != null;
            return _connected;
        }

        public bool Close()
        {
            _connected = false;
            return true;
        }

        public bool IsConnected()
        {
            return _connected;
        }

        public bool Read(List<object> request, out List<object> data)
        {
            data = new List<object>();
            foreach (var key in request)
            {
                string value = null;
                if (!_connected || key == null || !_parameters.TryGetValue(key.ToString(), out value))
                {
                    return false;
                }
                data.Add(value);
            }
            return true;
        }

        public Dictionary<string, string> GetConnectionParameters()
        {
            return _parameters;
        }
    }

    public class ChannelSerial : ChannelStandIn
    {
        /// <summary>The local UDP port on which a serial link is reached over SNMP.</summary>
        public const int SerialLocalDefaultSNMPUDPPort = 10161;
    }

    public class ChannelCSD : ChannelStandIn
    {
    }

    public class ChannelSNMP : ChannelStandIn
    {
    }
}

namespace IXVEFENCommunicationInterfaces.TCPChannel
{
    /// <summary>
    /// The NMS server link. Its keys differ from "IP" and "PORT", which the same settings also hold.
    /// </summary>
    public class ChannelTCPSNMP : ChannelStandIn
    {
        public const string AddressIP = "NMSSERVERIP";
        public const string Port = "NMSSERVERPORT";
        public const string TargetDeviceType = "TARGETDEVICETYPE";
        public const string TargetDeviceSerial = "TARGETDEVICESERIAL";
    }
}
