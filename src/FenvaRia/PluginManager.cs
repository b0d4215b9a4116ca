/*
 * Holds the list of device plugins the program can use, tracks which one is current, and picks the
 * sub-module best suited to a set of connection parameters. LoadStaticPlugins fills the list with
 * a fixed set of plugin instances, and ProgMain.Inic calls it at startup before passing
 * AvailablePlugins on for display. GetSubModule asks every plugin that implements ISubModule to
 * score the parameters and returns the highest scorer.
 */
using System.Collections.Generic;
using System.Linq;
using IXVEFENPluginInterfaces;
using RF_SWITCH;
using DEVICE_BRPL25;
using DEVICE_BRTL33;
using DEVICE_BRTL44;
using DEVICE_BRTS28;
using DEVICE_BRTM21;
using DEVICE_BRTF22;
using DEVICE_BRTM39;
using DEVICE_BRTM24;
using DEVICE_DDAS;
using DEVICE_BRTS31;
using DEVICE_BRNL13;
using DEVICE_BRTL32;
using DEVICE_BRMF55;
using DEVICE_BRSC10;
using DEVICE_BRTL38;
using DEVICE_BRMF47;
using DEVICE_BRNL38;
using DEVICE_BRPL38;
using DEVICE_BRMF38;
using DEVICE_BRDF38;
using DEVICE_BRTM19V2;
using DEVICE_BRTM19V1;
using DEVICE_BRTM27;
using DEVICE_KFM;
using DEVICE_BRSD10;
using DEVICE_BRVF12;


namespace FenvaRia
{
    public class PluginManager
    {
        /// <summary>
        /// Null until something outside this class sets CurrentPlugin; ProgMain.UserExit reads its
        /// state through null-conditional access, so a null value is tolerated there.
        /// </summary>
        private IPlugin _currentplugin;
        private List<IPlugin> _availableplugins;
        public PluginManager()
        {
            _currentplugin = null;
            _availableplugins = new List<IPlugin>();

        }

        public IPlugin CurrentPlugin { get => _currentplugin; set => _currentplugin = value; }

        /// <summary>
        /// Returns the live list rather than a copy, so callers that add or remove items change
        /// what GetSubModule searches.
        /// </summary>
        public List<IPlugin> AvailablePlugins => _availableplugins;


        /// <summary>
        /// Each call appends new instances, so calling it twice leaves duplicates. The return value
        /// is the total list size, not the number added by this call. The order of the Add calls
        /// decides ties in GetSubModule.
        /// </summary>
        public int LoadStaticPlugins()
        {
            _availableplugins.Add(new PluginSwitch());
            _availableplugins.Add(new PluginBRTL33());
            _availableplugins.Add(new PluginBRPL25());
            _availableplugins.Add(new PluginBRTL44());
            _availableplugins.Add(new PluginBRTS28());
            _availableplugins.Add(new PluginBRTM21());
            _availableplugins.Add(new PluginBRTF22());
            _availableplugins.Add(new PluginBRTM39());
            _availableplugins.Add(new PluginBRTM24());
            _availableplugins.Add(new PluginDDAS());
            _availableplugins.Add(new PluginBRTS31());
            _availableplugins.Add(new PluginBRNL13());
            _availableplugins.Add(new PluginBRTL32());
            _availableplugins.Add(new PluginBRMF55());
            _availableplugins.Add(new PluginBRSC10());
            _availableplugins.Add(new PluginBRTL38());
            _availableplugins.Add(new PluginBRMF47());
            _availableplugins.Add(new PluginBRNL38());
            _availableplugins.Add(new PluginBRPL38());
            _availableplugins.Add(new PluginBRMF38());
            _availableplugins.Add(new PluginBRDF38());
            _availableplugins.Add(new PluginBRTM19());
            _availableplugins.Add(new PluginBRTM19V1());
            _availableplugins.Add(new PluginBRTM27());
            _availableplugins.Add(new PluginKFM());
            _availableplugins.Add(new OPTICAL_SLAVE.PluginOpticalSlave());
            _availableplugins.Add(new PluginBRSD10());
            _availableplugins.Add(new PluginBRVF12());


            return _availableplugins.Count;
        }

        public int LoadDynamicPlugins()
        {
            return 0;
        }

        public bool ReleasePlugins()
        {
            return true;
        }

        /// <summary>
        /// Scores are compared by value. For scores 0, 3, 3 in list order, the maximum is 3 and the
        /// second module is returned, because the loop stops at the first match. A maximum of zero
        /// or below means no module claims the parameters, and null is returned.
        /// </summary>
        public ISubModule GetSubModule(Dictionary<string, string> parameters)
        {
            List<int> results = new List<int>();
            var subModules = _availableplugins.OfType<ISubModule>();
            foreach (var module in subModules)
            {
                results.Add(module.GetCompatibility(parameters));
            }

            if (results.Max() > 0)
            {
                var max = results.Max();
                // GetCompatibility is called a second time for each module here, so the result
                // relies on it giving the same score for the same parameters.
                foreach (var module in subModules)
                {
                    if (module.GetCompatibility(parameters) == max)
                    {
                        return module;
                    }

                }

            }

            return null;
        }
    }
}
