/*
 * Ties plugin management, device detection, one channel manager and the UI data object together. A
 * background watchdog started in the constructor polls the current plugin about every 500 ms,
 * switching screens and closing the channel when the plugin stops or fails. StartDetect stops any
 * running plugin, reads the selected channel's settings and hands them, with the available
 * plugins, to DirectDeviceDetector, which reports progress through DetectorReport on its worker
 * thread. StartPlugin gives a plugin the channel manager's current connection and shows its
 * control, and StopPlugin and StopAll take this state down again.
 */
using IXVEFENCommunicationInterfaces;
using IXVEFENPluginInterfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace FenvaRia
{
    public class DataMain
    {
        /// <summary>
        /// Number of detector progress reports tolerated; a report above it ends the search with
        /// the timeout state.
        /// </summary>
        private int _cyclelimit;
        private V3UsersData _testdata;
        private BackgroundWorker _watchdog;
        /// <summary>
        /// Created signalled, so the watchdog's first wait returns at once and later waits time out
        /// after 500 ms unless the event is set.
        /// </summary>
        private AutoResetEvent _waitfor;

        private PluginManager _bhepluginmanager;
        private DirectDeviceDetector _predetector;
        private ConnectionChannelManager _channelhandler;
        private VisualData _datavisual;

        public DataMain()
        {
            _cyclelimit = 10;
            _waitfor = new AutoResetEvent(true);

            _bhepluginmanager = new PluginManager();
            _predetector = new DirectDeviceDetector(DetectorReport);
            _channelhandler = new ConnectionChannelManager();
            _datavisual = new VisualData();
            // The watchdog begins polling here, on a worker thread, as soon as the object is
            // built.
            StartWatch();
            _testdata = new V3UsersData();
        }

        #region Properties

        public V3UsersData Testdata
        {
            get
            {
                return _testdata;
            }
        }

        public PluginManager IXVEFENPluginManager
        {
            get
            {
                return _bhepluginmanager;
            }
        }

        public DirectDeviceDetector PreDetctor
        {
            get
            {
                return _predetector;
            }
        }

        public ConnectionChannelManager ChannelHandler
        {
            get
            {
                return _channelhandler;
            }
        }

        public VisualData DataVisual
        {
            get
            {
                return _datavisual;
            }
        }
        #endregion

        #region MainLogic
        /// <summary>
        /// Returns true with customMessages null when there is no current plugin or the plugin
        /// reports a valid state. Otherwise it returns false and fills a list of (title, text)
        /// pairs, one for each report entry that is present and false; a null report or all-true
        /// entries give an empty list. Example: ReadSetEqual false and SystemConfigStateValid false
        /// give two pairs, the unacknowledged-parameters warning and the system-configuration
        /// warning.
        /// </summary>
        public bool PluginStateValid(out List<Tuple<string, string>> customMessages)
        {
            customMessages = null;
            string errmsg = string.Empty;
            string msgtype = string.Empty;
            IPlugin plugin = IXVEFENPluginManager.CurrentPlugin;
            if (plugin != null)
            {
                bool state = plugin.ParameterStateValid(out Dictionary<ParameterState, bool> reports);
                if (!state)
                {
                    customMessages = new List<Tuple<string, string>>();
                    if (reports != null)
                    {
                        if (reports.TryGetValue(ParameterState.ReadSetEqual, out bool parameterstate))
                        {
                            if (!parameterstate)
                            {
                                errmsg = "The values read back from the device do not match user settings for some parameters." + Environment.NewLine;
                                msgtype = "Unacknowledged Parameters Warning";
                                customMessages.Add(new Tuple<string, string>(msgtype, errmsg));
                            }
                        }
                        if (reports.TryGetValue(ParameterState.ReadIniEqual, out parameterstate))
                        {
                            if (!parameterstate)
                            {
                                errmsg = "The values read back from the device do not match the initial values for some parameters." + Environment.NewLine;
                                msgtype = "Unstored Parameters Warning";
                                customMessages.Add(new Tuple<string, string>(msgtype, errmsg));
                            }
                        }
                        if (reports.TryGetValue(ParameterState.SystemConfigStateValid, out parameterstate))
                        {
                            if (!parameterstate)
                            {
                                errmsg = "The master unit is in detection mode." + Environment.NewLine +
                                         "Please return it to normal operational mode before exiting," + Environment.NewLine +
                                         "by saving the system configuration." + Environment.NewLine +
                                         "To do this, press the Store Config button." + Environment.NewLine +
                                         "Leaving the master unit in detection mode could lead to incorrect operation.";
                                msgtype = "System Configuration Warning";
                                customMessages.Add(new Tuple<string, string>(msgtype, errmsg));
                            }
                        }
                    }
                }
                return state;
            }
            return true;
        }

        #region EventHandling
        /// <summary>
        /// Registered as the detector's callback, so it runs on the detector's worker thread and
        /// updates DataVisual from there. With the limit of 10, reports 0 to 10 set the cycle
        /// counter and the searching text, and report 11 stops detection and shows the timeout
        /// text.
        /// </summary>
        private void DetectorReport(int cycles, object o)
        {
            // Stopping from inside the callback only requests cancellation; the detect loop
            // notices it at its next check because it tests the worker it was started on.
            if (cycles > _cyclelimit)
            {
                StopDetect();
                if (DataVisual.SelectedLanguage == (int)Language.Hungarian)
                {
                    // The dictionary key is the constant's member name, not its English text; an
                    // empty or missing translation falls back to the English constant.
                    string detval = DataVisual.Translator.GetDisplayNameFromMainModuleDictionary(nameof(DirectDeviceDetector.StateTimeout), Language.Hungarian);
                    DataVisual.DetectState = !string.IsNullOrEmpty(detval) ? detval : DirectDeviceDetector.StateTimeout;
                }
                else
                {
                    DataVisual.DetectState = DirectDeviceDetector.StateTimeout;
                }
            }
            else
            {
                DataVisual.DetectCycles = cycles;
                if(DataVisual.SelectedLanguage == (int)Language.Hungarian)
                {
                    string detval = DataVisual.Translator.GetDisplayNameFromMainModuleDictionary(nameof(DirectDeviceDetector.StateDetect), Language.Hungarian);
                    DataVisual.DetectState = !string.IsNullOrEmpty(detval) ? detval : DirectDeviceDetector.StateDetect;
                }
                else
                {
                    DataVisual.DetectState = DirectDeviceDetector.StateDetect;
                }
            }
        }
        #endregion

        #region ActivityMonitoring
        private void WatchCycle(object sender, DoWorkEventArgs e)
        {
            // The loop tests the worker passed as sender, so after StartWatch replaces _watchdog
            // an old loop still ends once its own cancellation is requested.
            while (!(sender as BackgroundWorker).CancellationPending)
            {
                // The return value is ignored: whether the event is set or the 500 ms timeout
                // passes, one WatchWork call follows.
                _waitfor.WaitOne(500);
                WatchWork();
            }
        }

        private void WatchWork()
        {
            // workloop only for periodic execution in background
            IPlugin plugin = IXVEFENPluginManager.CurrentPlugin;
            if (plugin != null)
            {
                // RUNNING switches to the plugin screen and records the device's Remark ID against
                // the current phone number; this happens on every tick while the plugin keeps
                // running.
                PluginState result = plugin.GetPluginState();
                switch (result)
                {
                    case PluginState.INITIAL:
                        break;
                    case PluginState.RUNNING:
                        DataVisual.ScreenIndex = 1;
                        Dictionary<string, string> deviceids = null;
                        if (IXVEFENPluginManager?.CurrentPlugin?.GetDeviceIDs(out deviceids) == true)
                        {
                            if (deviceids != null)
                            {
                                string edited = deviceids["Remark"];
                                string number = DataVisual.PhoneNumber;
                                DataVisual.AddPhoneHistoryEntry(number, edited);
                            }
                        }
                        break;
                    // A stopped or failed plugin is torn down and the channel closed;
                    // CurrentPlugin becomes null, so the next tick takes the no-plugin branch and
                    // shows screen 0.
                    case PluginState.STOPPED:
                    case PluginState.ERROR:
                        StopPlugin();
                        ChannelHandler.CloseConnection();
                        break;
                    default:
                        break;
                }
            }
            else
            {
                DataVisual.ScreenIndex = 0;
            }
        }

        /// <summary>
        /// StopWatch only requests cancellation and does not wait, so a previous loop may finish
        /// one last tick while the new worker starts.
        /// </summary>
        private void StartWatch()
        {
            StopWatch();
            _watchdog = new BackgroundWorker();
            _watchdog.WorkerSupportsCancellation = true;
            _watchdog.DoWork += WatchCycle;
            _watchdog.RunWorkerAsync();
        }

        private void StopWatch()
        {
            if (_watchdog != null)
            {
                _watchdog.CancelAsync();
            }
        }

        #endregion

        /// <summary>
        /// Returns null when DataVisual is null or gives no settings for the channel; StartDetect
        /// treats null as failure.
        /// </summary>
        public Dictionary<string, string> GetSelectedConnectionParameters(CommunicationChannels selectedchannel)
        {
            Dictionary<string, string> channelparameters = null;
            if(DataVisual != null)
            {
                DataVisual.GetChannelSettings((int)selectedchannel, out channelparameters);
            }
            return channelparameters;
        }
        #region DetectLogic

        public bool StartDetect(CommunicationChannels channel)
        {
            // Any running plugin is stopped before detection, which also resets the screen and the
            // detection text shown by DataVisual.
            StopPlugin();
            Dictionary<string, string> channelparameters = GetSelectedConnectionParameters(channel);
            if (channelparameters != null)
            {
                if (_predetector != null)
                {
                    // The selected device becomes the detector's deviceType filter. True is
                    // returned whether or not the detector actually started a search.
                    _predetector.StartDetect(ChannelHandler, channel, channelparameters, IXVEFENPluginManager.AvailablePlugins, DataVisual.GetSelectedDevice());
                    return true;
                }
            }
            return false;
        }

        public bool StopDetect()
        {
            if (_predetector != null)
            {
                _predetector.StopDetect();
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Stopping the old plugin first keeps a single current plugin. The new plugin receives the
        /// channel manager's current connection, which is the one a detection started from
        /// StartDetect opened, and its language and refresh settings are copied from DataVisual
        /// before it starts.
        /// </summary>
        public bool StartPlugin(IPlugin plugin, List<IDetectMessage> detectMessages)
        {
            StopPlugin();
            if (plugin != null)
            {
                IXVEFENPluginManager.CurrentPlugin = plugin;
                if (plugin is ITranslatable translatable)
                {
                    translatable.CurrentLanguage = (Language)DataVisual.SelectedLanguage;
                }
                if (plugin is IRefreshOnRequest refreshable)
                {
                    refreshable.RefreshOnReqest = DataVisual.RefreshOnRequest;
                }
                plugin.StartPlugin(ChannelHandler.ActConnection, IXVEFENPluginManager.GetSubModule, ProgMain.PassToUI, detectMessages);
                // The control swap runs inside the delegate given to ProgMain.PassToUI; ActControl
                // is cleared before the new control is assigned, and any exception there is shown
                // in a message box instead of propagating.
                ProgMain.PassToUI(() =>
                {
                    try
                    {
                        DataVisual.ActControl = null;
                        DataVisual.ActControl = plugin.GetMainControl();
                        DataVisual.ActControl.DataContext = plugin;
                        DataVisual.ScreenIndex = 1;
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show($"UI ex:{ex.Message}");
                    }
                });
            }
            return false;
        }

        public bool StopPlugin()
        {
            // Does nothing when no plugin is current; otherwise the plugin is stopped, the view
            // returns to screen 0 and the detection display shows the lost-device text with zero
            // cycles.
            IPlugin plugin = IXVEFENPluginManager.CurrentPlugin;
            if (plugin != null)
            {
                plugin.StopPlugin();
                IXVEFENPluginManager.CurrentPlugin = null;
                DataVisual.ScreenIndex = 0;
                if (DataVisual.SelectedLanguage == (int)Language.Hungarian)
                {
                    // Looked up by the literal key StateDeviceLost, with the English text used
                    // when the translation is empty.
                    string detval = DataVisual.Translator.GetDisplayNameFromMainModuleDictionary("StateDeviceLost", Language.Hungarian);
                    DataVisual.DetectState = !string.IsNullOrEmpty(detval) ? detval : "Device lost";
                }
                else
                {
                    DataVisual.DetectState = "Device lost";
                }
                DataVisual.DetectCycles = 0;
                DataVisual.ActControl = null;
            }
            return false;
        }

        public bool StartDiscovery()
        {
            return false;
        }

        public bool StopDiscovery()
        {
            return false;
        }

        /// <summary>
        /// The plugin is stopped before the watchdog is cancelled, and the connection is closed
        /// through null-conditional access, so a missing manager or connection is skipped.
        /// </summary>
        public bool StopAll()
        {
            StopDiscovery();
            StopPlugin();
            StopWatch();
            ChannelHandler?.ActConnection?.Close();
            return true;
        }

        #endregion
    }
}
