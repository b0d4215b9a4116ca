/*
 * Searches for a device on one channel by polling detect messages gathered from the available
 * plugins, then starts the best-matching plugin through ProgMain.MainData. StartDetect collects
 * the messages and runs DetectCycle on a background worker with a DetectData bundle. The worker
 * creates the connection through the shared ConnectionChannelManager, waits briefly for it to
 * connect and then repeats DetectWork, reporting each cycle through the callback. A failed cycle
 * on a serial channel flips the baud rate between 9600 and 115200 and reconnects. The search ends
 * when a plugin is started, cancellation is requested or the connection is null.
 */
using IXVEFENCommunicationInterfaces;
using IXVEFENCommunicationInterfaces.TCPChannel;
using IXVEFENPluginInterfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace FenvaRia
{
    public class DirectDeviceDetector
    {
        /// <summary>
        /// Receives the number of the current search cycle, starting with 0 before connecting; the
        /// object argument is always null here.
        /// </summary>
        public delegate void DetectorReport(int cyclecount, object o);
        public const string StateDetect = "Searching for device...";
        public const string StateTimeout = "Device not found";
        public const string StateInit = "Idle";


        /// <summary>
        /// Passed as the worker argument and kept for ChangeBaudRate, which edits ChannelParameters
        /// and re-creates the connection through ChannelManager.
        /// </summary>
        internal class DetectData
        {
            internal CommunicationChannels ActChannel { get; set; }
            internal ConnectionChannelManager ChannelManager { get; set; }
            internal Dictionary<string, string> ChannelParameters { get; set; }
        }

        private BackgroundWorker _detectworker;
        private DetectorReport _reportprogress;
        private AutoResetEvent _waitfor;
        /// <summary>
        /// Holds the connection returned by the channel manager, so it is the same object as the
        /// manager's ActConnection until one of them replaces it.
        /// </summary>
        private IConnection _actconnection;
        private List<IDetectMessage> _detectmessages;
        private Dictionary<string, string> _actdetectparameters;
        private List<IPlugin> _actplugins;

        public DirectDeviceDetector(DetectorReport reportprogress = null)
        {
            // Starts signalled, so the first wait in a detect run returns at once and later ones
            // time out after 400 ms.
            _waitfor = new AutoResetEvent(true);
            _reportprogress = reportprogress;
        }
        #region Properties
        public IConnection ActConnection { get => _actconnection; }
        public List<IDetectMessage> DetectMessages { get => _detectmessages; }
        public Dictionary<string, string> ActDetectParameters { get => _actdetectparameters; }
        public List<IPlugin> ActPlugins { get => _actplugins; }
        #endregion


        private bool StartPlugin(IPlugin plugin)
        {
            if (plugin != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// StopDetect runs before the messages are collected, so an earlier search is cancelled
        /// even when this one finds no messages and returns false. The same parameter dictionary
        /// goes into DetectData and _actdetectparameters, so baud-rate changes made during the
        /// search reach executable messages too.
        /// </summary>
        public bool StartDetect(ConnectionChannelManager channelmanager,  CommunicationChannels channel, Dictionary<string, string> channelparameters, List<IPlugin> plugins, string deviceType = "")
        {
            DetectData data = new DetectData();
            data.ActChannel = channel;
            data.ChannelManager = channelmanager;
            data.ChannelParameters = channelparameters;
            StopDetect();
            _actplugins = plugins;
            if (GetDetectMessages(channel, channelparameters, plugins, deviceType) > 0)
            {
                _actdetectparameters = channelparameters;
                _detectworker = new BackgroundWorker();
                _detectworker.WorkerSupportsCancellation = true;
                _detectworker.DoWork += DetectCycle;
                _detectworker.RunWorkerAsync(data);
                return true;
            }
            return false;
        }

        private int GetDetectMessages(CommunicationChannels channel, Dictionary<string, string> channelparameters, List<IPlugin> plugins, string deviceType = "")
        {
            
            List<IDetectMessage> messages = new List<IDetectMessage>();
            if (plugins != null)
            {
                // A null, empty or "ANY" deviceType polls every plugin. Otherwise only plugins
                // with a supported device whose name contains deviceType and which lists this
                // channel contribute; for example "AB" matches a device named "AB-2".
                if (deviceType != null && deviceType != string.Empty && deviceType != "ANY")
                {
                    List<IPlugin> others = plugins.Where((y) => y.GetSupportedDevices().Exists(x => x.DeviceName.Contains(deviceType) && x.SupportedChannels.Contains(channel))).ToList();
                    if (others != null)
                    {
                        foreach (IPlugin plugin in others)
                        {
                            if (plugin.GetDetectMessage(channel, channelparameters, out List<IDetectMessage> detectors) && detectors != null)
                            {
                                foreach (IDetectMessage message in detectors)
                                {
                                    messages.Add(message);
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (IPlugin plugin in plugins)
                    {
                        if (plugin.GetDetectMessage(channel, channelparameters, out List<IDetectMessage> detectors) && detectors != null)
                        {
                            foreach (IDetectMessage message in detectors)
                            {
                                messages.Add(message);
                            }
                        }
                    }
                }
            }
            // An empty result clears _detectmessages, so a previous search's messages do not
            // linger in DetectMessages.
            if (messages.Count > 0)
            {
                _detectmessages = messages;
            }
            else
            {
                _detectmessages = null;
            }
            return messages.Count;
        }

        public bool StopDetect()
        {
            if(_detectworker != null)
            {
                // CancelAsync only requests cancellation; the worker's loops check the worker they
                // were started on, so clearing the field does not stop that check.
                _detectworker.CancelAsync();
            }
            _detectworker = null;
            return true;
        }

        #region Background worker methods
        private void DetectCycle(object sender, DoWorkEventArgs e)
        {
            DetectData channeldata = null;
            int cyclecount = 0;
            _reportprogress?.Invoke(cyclecount, null);
            switch (e.Argument)
            {
                // A bare dictionary reconnects the existing connection if needed; StartDetect
                // passes DetectData, which closes the old connection and creates a new one through
                // the manager.
                case Dictionary<string, string> channelparameters:
                    if (_actconnection?.IsConnected() != true)
                    {
                        _actconnection?.Connect(channelparameters);
                    }
                    break;
                case DetectData data:
                    _actconnection?.Close();
                    _actconnection = data.ChannelManager?.CreateConnection(data.ActChannel, data.ChannelParameters, false);
                    if (_actconnection?.IsConnected() != true)
                    {
                        _actconnection?.Connect(data.ChannelParameters);
                    }
                    channeldata = data;
                    break;
                default:
                    break;
            }
            int wdcycle = 0;
            // Allows six 450 ms waits, about 2.7 s, for the connection to come up; when wdcycle
            // reaches 6 the worker returns without searching or reporting a timeout. A null
            // connection skips both loops.
            while (_actconnection != null && _actconnection?.IsConnected() != true && !(sender as BackgroundWorker).CancellationPending)
            {
                wdcycle++;
                Thread.Sleep(450);
                if (wdcycle > 5)// only for timed detection to avoid endless loop..
                {
                    return;
                }
            }

            // cyclic search part
            while (_actconnection != null && !(sender as BackgroundWorker).CancellationPending)
            {
                cyclecount++;
                if (_reportprogress != null)
                {
                    _reportprogress(cyclecount, null);
                }
                // Each cycle waits about 400 ms, plus another 400 ms and a baud-rate change when
                // DetectWork finds no match, so a failed cycle takes about 800 ms.
                _waitfor.WaitOne(400);
                if (!DetectWork())
                {
                    _waitfor.WaitOne(400);
                    ChangeBaudRate(channeldata);
                }
            }
        }

        /// <summary>
        /// Returns true only when a plugin was started; StopDetect is called first, so the loop
        /// exits after the current cycle.
        /// </summary>
        private bool DetectWork()
        {
            // A TCP SNMP link skips message polling when a plugin is chosen from the connection
            // parameters: it is started directly. Otherwise the messages are polled.
            if(_actconnection is ChannelTCPSNMP)
            {
                // The detect message is requested only after the plugin has been started, and its
                // output is discarded.
                IPlugin plugin = GetPlugin(_actconnection.GetConnectionParameters(), CommunicationChannels.NMSTCP);
                if (plugin != null)
                {
                    StopDetect();
                    ProgMain.MainData.StartPlugin(plugin, null);
                    plugin.GetDetectMessage(CommunicationChannels.NMSTCP, _actconnection.GetConnectionParameters(), out _);
                    return true;
                }
            }
            List<object> resultmessages = new List<object>();
            if (_detectmessages != null && _actconnection != null)
            {
                foreach (IDetectMessage detectmessage in _detectmessages)
                {
                    switch (detectmessage.GetMessageType())
                    {
                        case DetectMessageType.SENDEABLE:
                            // Sendable messages go out through Read; executable ones run
                            // themselves with the current detect parameters and the connection.
                            if (_actconnection.Read(new List<object>() { detectmessage }, out List<object> data))
                            {
                                resultmessages.Add(data);
                            }
                            break;
                        case DetectMessageType.EXECUTEABLE:
                            detectmessage.ExecuteMessage(_actdetectparameters, _actconnection);
                            break;
                    }
                }
                // Scores come from the same message objects just sent or executed. Example: scores
                // 0, 3, 3 make 3 the winner and start the second plugin, the first in list order
                // with that score; if every score is 0 nothing starts and the cycle counts as
                // failed.
                List<int> results = new List<int>(); // needed for identifying the most detailed information the plugins can still determine.
                foreach(IPlugin plugin in _actplugins)
                {
                    results.Add(plugin.GetCompatibility(_detectmessages));
                }
                if (results.Max() > 0)
                {
                    int winner = results.Max();
                    foreach (IPlugin plugin in _actplugins)
                    {
                        if (plugin.GetCompatibility(_detectmessages) == winner)
                        {
                            StopDetect();
                            ProgMain.MainData.StartPlugin(plugin, _detectmessages);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The device description parameter takes precedence over the target device type. Only the
        /// text before the first ':' is used, so "ABC:1" looks for a supported device name
        /// containing "ABC" on currentChannel; the first matching plugin in list order is returned,
        /// or null when none matches or neither key is present.
        /// </summary>
        protected IPlugin GetPlugin(Dictionary<string, string> connectionParameters, CommunicationChannels currentChannel)
        {
            if (connectionParameters.ContainsKey(ProgMain.CLISwitches.DeviceDescription))
            {
                string name = connectionParameters[ProgMain.CLISwitches.DeviceDescription];
                string description = name?.Split(':')[0];
                IPlugin plugin = _actplugins.Where((x) => x != null &&  x.GetSupportedDevices().Where((y) =>  y.DeviceName.Contains(description) && y.SupportedChannels.Contains(currentChannel)).FirstOrDefault() != null).FirstOrDefault();
                return plugin;
            }
            else if (connectionParameters.ContainsKey(ChannelTCPSNMP.TargetDeviceType))
            {
                string targetType = connectionParameters[ChannelTCPSNMP.TargetDeviceType];
                IPlugin plugin = _actplugins.Where((x) => x != null && x.GetSupportedDevices().Where((y) => y.DeviceName.Contains(targetType) && y.SupportedChannels.Contains(currentChannel)).FirstOrDefault() != null).FirstOrDefault();
                return plugin;
            }
            return null;
        }

        /// <summary>
        /// Only serial channels with a SERIALBAUDRATE parameter change: 9600 becomes 115200 and
        /// 115200 becomes 9600, while any other or unparsable rate leaves the connection as it is.
        /// The new value is written into the shared dictionary, then the connection is closed, 100
        /// ms pass and the manager builds and connects a new one.
        /// </summary>
        private void ChangeBaudRate(DetectData data)
        {
            if (data.ActChannel != CommunicationChannels.SERIAL)
            {
                return;
            }
            if (data != null && data.ChannelParameters?.ContainsKey("SERIALBAUDRATE") == true)
            {
                string cbaudrate = data.ChannelParameters["SERIALBAUDRATE"];
                if (int.TryParse(cbaudrate, out int ibaudrate))
                {
                    switch (ibaudrate)
                    {
                        case 9600:
                            data.ChannelParameters["SERIALBAUDRATE"] = 115200.ToString();
                            break;
                        case 115200:
                            data.ChannelParameters["SERIALBAUDRATE"] = 9600.ToString();
                            break;
                        default:
                            return;
                    }
                    _actconnection?.Close();
                    Thread.Sleep(100);
                    _actconnection = data.ChannelManager?.CreateConnection(data.ActChannel, data.ChannelParameters, false);
                    if (_actconnection?.IsConnected() != true)
                    {
                        _actconnection?.Connect(data.ChannelParameters);
                    }
                }
            }
        }
        #endregion
    }
}
