/*
 * Starts the program's shared state, maps command-line arguments onto it, and offers exit and
 * UI-thread helpers. Inic builds the single DataMain, loads plugins into its plugin manager, hands
 * the plugin list to DataVisual, loads settings and then reads the arguments. MainWindow reads
 * MainData in its constructor, so Inic has to run first. Exit and UserExit save settings and stop
 * running work, and PassToUI queues work onto the WPF dispatcher.
 */
using IXVEFENPluginInterfaces;

using System;
using System.Windows;

namespace FenvaRia
{
    class ProgMain
    {

        /// <summary>
        /// Shared by every caller through MainData; only Inic assigns it.
        /// </summary>
        static DataMain _maindata;


        public static DataMain MainData
        {
            get => _maindata;
        }

        /// <summary>
        /// Inic matches these by substring against the upper-cased argument, so each name is
        /// written in upper case. Every argument is tested against all of them, and one argument
        /// can match several.
        /// </summary>
        public class CLISwitches
        {
            public const String RefreshOnRequest = "REFONREQ";

            public const String RecoverySwitch = "RECOVERY";
            public const String DocumentModeSwitch = "USER_SCREENSHOT";
            public const String CompensationModeSwitch = "CALIBRATION";
            public const String ConfigSwitch = "CONFIG";
            public const String IpRestoreSwitch = "IPRESTORE";
            public const String BridgeTarget = "FIRSTMESSAGE";
            public const String DeviceDescription = "DEVICEDATA";
            public const String StartPage = "PAGE_ID";
            public const String SecurityTab = "SECURITYTAB";
            public const String SimUnlockFunction = "SIMUNLOCK";
        }


        public static void Inic(String[] args)
        {
            _maindata = new DataMain();

            _maindata.IXVEFENPluginManager.LoadStaticPlugins();
            _maindata.IXVEFENPluginManager.LoadDynamicPlugins();

            _maindata.DataVisual.FillSupportedDevices(_maindata.IXVEFENPluginManager.AvailablePlugins);

            _maindata.DataVisual.LoadSettings();
            // Both are reset to hidden before the arguments are read, so they become visible only
            // when a matching switch is given.
            _maindata.DataVisual.RecoveryMode = Visibility.Collapsed;
            _maindata.DataVisual.ForceIp = Visibility.Collapsed;
            if (args != null)
            {
                foreach (String a in args)
                {
                    if (a.ToUpper().Contains(CLISwitches.RecoverySwitch))
                    {
                        _maindata.DataVisual.RecoveryMode = Visibility.Visible;
                    }

                    if (a.ToUpper().Contains(CLISwitches.IpRestoreSwitch))
                    {
                        _maindata.DataVisual.ForceIp = Visibility.Visible;
                    }

                    if (a.ToUpper().Contains(CLISwitches.DocumentModeSwitch))
                    {

                        // The whole upper-cased argument is stored as the key with an empty value,
                        // so any text around the switch name stays in the key.
                        _maindata.DataVisual.AddCliParameter(a.ToUpper(), "");

                    }

                    if (a.ToUpper().Contains(CLISwitches.ConfigSwitch))
                    {
                        _maindata.DataVisual.AddCliParameter(a.ToUpper(), "");
                        // ProcessArgConfig receives the argument with its original case, unlike
                        // the stored key.
                        _maindata.DataVisual.ProcessArgConfig(a);
                    }

                    if (a.ToUpper().Contains(CLISwitches.CompensationModeSwitch))
                    {

                        _maindata.DataVisual.AddCliParameter(a.ToUpper(), "");

                    }

                    if (a.ToUpper().Contains(CLISwitches.RefreshOnRequest))
                    {

                        _maindata.DataVisual.AddCliParameter(a.ToUpper(), "");

                    }

                    if (a.ToUpper().Contains(CLISwitches.BridgeTarget))
                    {
                        // The stored value keeps its original case: FIRSTMESSAGE_Dev1 stores Dev1
                        // under FIRSTMESSAGE. Only the second piece is kept, so FIRSTMESSAGE_a_b
                        // stores a. With no underscore, nothing is stored.
                        var f = a.Split('_');
                        if (f.Length > 1)
                        {
                            _maindata.DataVisual.AddCliParameter(CLISwitches.BridgeTarget, f[1]);
                        }
                    }

                    if (a.ToUpper().Contains(CLISwitches.DeviceDescription))
                    {
                        // Same pattern with '=': DEVICEDATA=x=y stores x under DEVICEDATA, and an
                        // argument without '=' stores nothing.
                        var f = a.Split('=');
                        if (f.Length > 1)
                        {
                            _maindata.DataVisual.AddCliParameter(CLISwitches.DeviceDescription, f[1]);
                        }
                    }

                    if (a.ToUpper().Contains(CLISwitches.SecurityTab))
                    {
                        _maindata.DataVisual.AddCliParameter(a.ToUpper(), "");
                    }
                    if (a.ToUpper().Contains(CLISwitches.SimUnlockFunction))
                    {
                        _maindata.DataVisual.AddCliParameter(a.ToUpper(), "");
                    }



                    // Every argument is passed here, whether or not it matched a switch above.
                    _maindata.DataVisual.ProcessConnectionArgs(a);

                }

                // The detected version is placed into the Hungarian dictionary text when one
                // exists, and otherwise into the English fallback; this whole step runs only when
                // args is not null.
                CommonHelpers.HelperClass.IsDotNetOk(out string version);
                if (_maindata.DataVisual.SelectedLanguage == (int)Language.Hungarian)
                {
                    var dicttext = _maindata.DataVisual.Translator.GetDisplayNameFromMainModuleDictionary("DotNet", Language.Hungarian);
                    _maindata.DataVisual.DotNetInfo = !string.IsNullOrEmpty(dicttext) ? String.Format(dicttext, version) : String.Format("Detected dotNet version: {0}", version);
                }
                else
                {
                    _maindata.DataVisual.DotNetInfo = String.Format("Detected dotNet version: {0}", version);
                }

            }

        }

        /// <summary>
        /// Calls StopAll without checking the plugin state, unlike UserExit.
        /// </summary>
        public static void Exit()
        {
            _maindata.DataVisual.SaveSettings();
            if (_maindata != null)
            {
                _maindata.StopAll();
            }
        }

        /// <summary>
        /// Settings are always saved, but StopAll runs only when a current plugin exists and
        /// reports RUNNING. A null plugin makes the comparison false.
        /// </summary>
        public static void UserExit()
        {
            _maindata.DataVisual.SaveSettings();
            if (_maindata != null && _maindata.IXVEFENPluginManager?.CurrentPlugin?.GetPluginState() == PluginState.RUNNING)
            {
                _maindata.StopAll();
            }

        }

        /// <summary>
        /// BeginInvoke queues the action on the application's UI dispatcher and returns without
        /// waiting, so a caller on a worker thread cannot assume the action has run yet.
        /// </summary>
        public static void PassToUI(Action action)
        {
            System.Windows.Threading.DispatcherObject d = Application.Current;
            d.Dispatcher.BeginInvoke(action);
        }



    }
}
