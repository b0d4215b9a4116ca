// Stand-in for the maker's device plugins, which can't be had: one shared base that takes the
// device name, with the members FenvaRia calls. It talks to no device: it reads the device's type
// from the connection, as the stand-in channels answer it. It sits beside IPlugin so that the runtime
// matches its GetMainControl to IPlugin's within one assembly, without loading WPF: the tests run
// on .NET, where WPF is not.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using IXVEFENCommunicationInterfaces;
using IXVEFENCommunicationInterfaces.TCPChannel;

namespace IXVEFENPluginInterfaces
{
    public abstract class DevicePluginStandIn : IPlugin, ISubModule, ITranslatable, IRefreshOnRequest
    {
        private const string DeviceData = "DEVICEDATA";

        private static readonly CommunicationChannels[] Channels =
        {
            CommunicationChannels.SERIAL, CommunicationChannels.MODEM, CommunicationChannels.TCPIP,
            CommunicationChannels.SNMPV2, CommunicationChannels.SNMPV3, CommunicationChannels.NMSTCP,
        };

        private readonly string _deviceName;
        private IConnection _connection;
        private List<IDetectMessage> _detectMessages;
        private bool _started;
        private bool _stopped;

        protected DevicePluginStandIn(string deviceName)
        {
            _deviceName = deviceName;
        }

        public Language CurrentLanguage { get; set; }

        public TranslateText Translate { get; set; }

        public bool RefreshOnReqest { get; set; }

        /// <summary>The stand-in's control has no labels of its own to relabel.</summary>
        public void ApplyTransation()
        {
        }

        public List<SupportedDevice> GetSupportedDevices()
        {
            return new List<SupportedDevice> { new SupportedDevice(_deviceName, Channels.ToList()) };
        }

        public bool GetDetectMessage(CommunicationChannels channel, Dictionary<string, string> parameters, out List<IDetectMessage> messages)
        {
            messages = Channels.Contains(channel) ? new List<IDetectMessage> { new DeviceTypeMessage() } : null;
            return messages != null;
        }

        /// <summary>How many messages hold a device type that this device's name contains.</summary>
        public int GetCompatibility(List<IDetectMessage> messages)
        {
            return messages?.OfType<DeviceTypeMessage>().Count(x => Fits(x.DeviceType)) ?? 0;
        }

        /// <summary>1 when the type of DEVICEDATA, or else the NMS target type, fits this device.</summary>
        public int GetCompatibility(Dictionary<string, string> parameters)
        {
            return Fits(Named(parameters, 0, ChannelTCPSNMP.TargetDeviceType)) ? 1 : 0;
        }

        public bool StartPlugin(IConnection connection, Func<Dictionary<string, string>, ISubModule> getSubModule, Action<Action> passToUI, List<IDetectMessage> detectMessages)
        {
            _connection = connection;
            _detectMessages = detectMessages;
            _started = true;
            _stopped = false;
            return true;
        }

        public bool StopPlugin()
        {
            _stopped = true;
            return true;
        }

        public PluginState GetPluginState()
        {
            if (_stopped)
            {
                return PluginState.STOPPED;
            }
            if (!_started)
            {
                return PluginState.INITIAL;
            }
            return _connection?.IsConnected() == true ? PluginState.RUNNING : PluginState.ERROR;
        }

        public bool GetDeviceIDs(out Dictionary<string, string> deviceIDs)
        {
            deviceIDs = null;
            if (GetPluginState() != PluginState.RUNNING)
            {
                return false;
            }
            string serial = Serial();
            deviceIDs = new Dictionary<string, string>
            {
                { "Type", _deviceName },
                { "Serial", serial },
                { "Remark", (_deviceName + " " + serial).Trim() },
            };
            return true;
        }

        /// <summary>The stand-in changes no device parameter, so every state is valid.</summary>
        public bool ParameterStateValid(out Dictionary<ParameterState, bool> reports)
        {
            reports = Enum.GetValues(typeof(ParameterState)).Cast<ParameterState>().ToDictionary(x => x, x => true);
            return true;
        }

        public UserControl GetMainControl()
        {
            string text = string.Format("Device type: {0}{4}Serial: {1}{4}Language: {2}{4}Refresh on request: {3}",
                _deviceName, Serial(), CurrentLanguage, RefreshOnReqest, Environment.NewLine);
            return new UserControl { Content = new TextBlock { Text = text } };
        }

        private bool Fits(string deviceType)
        {
            return !string.IsNullOrEmpty(deviceType) && _deviceName.Contains(deviceType);
        }

        private string Serial()
        {
            return Named(_connection?.GetConnectionParameters(), 1, ChannelTCPSNMP.TargetDeviceSerial) ?? string.Empty;
        }

        /// <summary>
        /// A part of DEVICEDATA=TYPE:SERIAL (0 the type, 1 the serial), or else the NMS target's
        /// value under nmsKey; null when the parameters hold neither.
        /// </summary>
        private static string Named(Dictionary<string, string> parameters, int part, string nmsKey)
        {
            if (parameters == null)
            {
                return null;
            }
            if (parameters.TryGetValue(DeviceData, out string devicedata))
            {
                var parts = devicedata?.Split(':');
                return parts?.Length > part ? parts[part] : null;
            }
            return parameters.TryGetValue(nmsKey, out string value) ? value : null;
        }

        /// <summary>Asks the connection for DEVICEDATA and keeps its type part.</summary>
        private class DeviceTypeMessage : IDetectMessage
        {
            public string DeviceType { get; private set; }

            public DetectMessageType GetMessageType()
            {
                return DetectMessageType.EXECUTEABLE;
            }

            public bool ExecuteMessage(Dictionary<string, string> parameters, IConnection connection)
            {
                if (connection != null && connection.Read(new List<object> { DeviceData }, out List<object> data))
                {
                    DeviceType = (data[0] as string)?.Split(':')[0];
                    return true;
                }
                return false;
            }
        }
    }
}
