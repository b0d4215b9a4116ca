/*
 * Holds the state behind the connection screen: collections and fields bound to the UI for serial,
 * modem, TCP, UDP and SNMP settings, the target device list, the language and the phone history.
 * FillSupportedDevices builds the device list and creates NmsData. LanguageChanged, LoadSettings,
 * SaveSettings and the NMS branch of GetChannelSettings all read NmsData, so FillSupportedDevices
 * has to run before any of them. Start-up input arrives through ProcessArgConfig,
 * ProcessConnectionArgs and AddCliParameter, and stored values arrive through LoadSettings.
 * GetChannelSettings turns the current state into a channel type plus a key/value dictionary, and
 * SaveSettings writes the state back. Changes to collections bound to the UI are posted through
 * the WPF dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;

using System.Net;

namespace FenvaRia
{
    using FenvaRia.ViewModels;

    using IXVEFENPluginInterfaces;
    using IXVEFENCommunicationInterfaces;
    using IXVEFENCommunicationInterfaces.TCPChannel;
    using CommonHelpers;


    using CommonHelpers.SerialInterface;
    using System.Windows;
    using System.Collections.Concurrent;

    using CommonDeviceModules.Translate;

    /// <summary>
    /// Every settable property stores its value and then calls OnPropertyChanged. Two setters also
    /// run follow-up logic: SelectedDeviceIndex recomputes ChannelMask, and SelectedLanguage
    /// re-translates both views.
    /// </summary>
    public class VisualData : NormalNotify
    {
        #region constants
        public const int SELECTSCREEN = 0;
        public const int PLUGINSCREEN = 1;

        /// <summary>
        /// These four strings are compared with the ConnectionMode entry of the JSON that
        /// ProcessArgConfig decodes.
        /// </summary>
        private const string SNMPMode = "SNMP";
        private const string SerialMode = "SERIAL";
        private const string ModemMode = "MODEM";
        private const string TCPMode = "TCP";

        /// <summary>
        /// AddPhoneHistoryEntry joins a number and its remark with this text, and LoadSettings
        /// splits stored entries on it, so both sides must use the same separator.
        /// </summary>
        private static readonly string _phoneEntrySeparator = " - ";
        #endregion

        #region members
        private bool _refreshOnRequest;
        
        private Translator _translator;
        /// <summary>
        /// Stays null until FillSupportedDevices creates it; every member that dereferences NmsData
        /// depends on that call having run.
        /// </summary>
        protected NMSConnectionViewModel _nmsData;
        private DisplayView _displayView;
        private ObservableCollection<string> _availableLanguages;
        /// <summary>
        /// Maps each trimmed phone number to its remark, one key per number; PhoneHistory holds the
        /// matching display strings.
        /// </summary>
        private Dictionary<string, string> _phoneTargets;
        private ObservableCollection<string> _phoneHistory;
        private ObservableCollection<bool> _channelMask;
        /// <summary>
        /// The key is a device's position in _supportedTargets, which lets the index selected in
        /// the UI serve directly as the lookup key.
        /// </summary>
        private Dictionary<int, SupportedDevice> _supportDic;
        private ObservableCollection<SupportedDevice> _supportedTargets;
        private string _dotNetInfo;
        private int _selectedDeviceIndex;
        private int _selectedLanguage;

        private string _debuglog;
        private int _detectcycles;
        private string _detectstate;
        private int _screenindex;
        private int _selectedModeIndex;
        private System.Windows.Visibility _recoverymode;
        private System.Windows.Visibility _forceIp;
        private System.Windows.Controls.UserControl _actcontrol;
        private string _phonenumber;
        private ObservableCollection<string> _availablebaudrates;
        private ObservableCollection<string> _availableports;
        private SerialInterfaceData _serialportdata;
        private int _selectedPortIndex;
        private int _selectedBaudrateIndex;
        private string _tcpipaddress;
        private string _tcpport;
        private string _udpipaddress;
        private string _udpport;
        private string _snmpipaddress;
        private string _snmpport;
        private string _snmpwritecommunity;
        private string _snmpreadcommunity;
        private string _username;
        private string _privkey;
        private string _authkey;
        private bool _useauth;
        private bool _usepriv;
        private int _selectedauthmode;
        private int _selectedprivmode;
        private ObservableCollection<string> _authmodes;
        private ObservableCollection<string> _privmodes;
        private string _passwordOne;
        private string _passwordTwo;
        private bool _useAsAuthkey;
        private bool _useAsprivKey;
        private string _userID;
        #endregion
        /// <summary>
        /// Seeds defaults for every connection page and starts watching serial ports. The handler
        /// is attached before Start, so any port change reported once watching begins reaches
        /// AvailablePorts.
        /// </summary>
        public VisualData()
            : base()
        {
            _phoneTargets = new Dictionary<string, string>();
            _phoneHistory = new ObservableCollection<string> ();
            _channelMask = new ObservableCollection<bool>()
            {
                true, true, true, true, true, true
            };
            _supportDic = new Dictionary<int, SupportedDevice>();
            _debuglog = "";
            _extraSwitches = new Dictionary<string, string>();
            _translator = new Translator();
            _displayView = new DisplayView();
            // DisplayView receives the translator's lookup as a delegate, so its translations come
            // from the same dictionary that FillSupportedDevices later hands to NmsData.
            _displayView.Translate = this.Translator.GetDisplayNameFromMainModuleDictionary;
            // The order here must follow the Language values, because SelectedLanguage is a
            // position in this list and LanguageChanged casts that position straight to Language.
            _availableLanguages = new ObservableCollection<string>()
            {
                Language.English.GetDescription(),
                Language.Hungarian.GetDescription()
            };
            _refreshOnRequest = false;
            _supportedTargets = new ObservableCollection<SupportedDevice>();
            _availableports = new ObservableCollection<string>();
            _availablebaudrates = new ObservableCollection<string>();
            // SelectedBaudrateIndex and the stored BaudRateIndex both refer to positions in this
            // list.
            _availablebaudrates.Add("9600");
            _availablebaudrates.Add("115200");
            
            _serialportdata = new SerialInterfaceData() ;
            _serialportdata.PortCollectionChanged += _serialportdata_PortCollectionChanged;
            _serialportdata.Start();
            _phonenumber = "+3630";
            _tcpipaddress = "127.0.0.1";
            _tcpport = "5100";
            _udpipaddress = "127.0.0.1";
            _udpport = "161";
            _snmpport = "161";
            _snmpipaddress = "192.168.16.127";
            _snmpwritecommunity = "private";
            _snmpreadcommunity = "public";
            _screenindex = 0;
            _authkey = "AUTH_KEY_PLACEHOLDER";
            _privkey = "PRIV_KEY_PLACEHOLDER";
            _username = "ixvefen";
            _privmodes = new ObservableCollection<string>();
            _privmodes.Add("AES");
            _authmodes = new ObservableCollection<string>();
            _authmodes.Add("SHA1");
            _detectcycles = 0;
            // The getter reads the backing field, which still holds its default at this point. If
            // the Hungarian lookup comes back empty, the untranslated StateInit text is used
            // instead.
            if (SelectedLanguage == (int)Language.Hungarian)
            {
                var static_text = Translator.GetDisplayNameFromMainModuleDictionary(nameof(DirectDeviceDetector.StateInit), Language.Hungarian);
                _detectstate = !String.IsNullOrEmpty(static_text) ? static_text : DirectDeviceDetector.StateInit;
            }
            else
                _detectstate = DirectDeviceDetector.StateInit;
            
        }

        public bool RefreshOnRequest
        {
            get 
            {
                return _refreshOnRequest;
            }
            set
            {
                _refreshOnRequest = value;
                OnPropertyChanged();
            }
        }

        public Translator Translator
        {
            get
            {
                return _translator;
            }
        }

        public NMSConnectionViewModel NmsData
        {
            get
            {
                return this._nmsData;
            }
        }

        public DisplayView DisplayView
        {
            get
            {
                return this._displayView;
            }
        }

        public ObservableCollection<string> AvailableLanguages
        {
            get
            {
                return _availableLanguages;
            }
        }
        public ObservableCollection<string> PhoneHistory
        {
            get
            {
                return this._phoneHistory;
            }
        }
        /// <summary>
        /// Six enable flags, in the order noted in SelectionChanged. Their values change in place,
        /// but the collection object itself is never replaced.
        /// </summary>
        public ObservableCollection<bool> ChannelMask
        {            
            get
            {
                return this._channelMask;
            }
        }

        /// <summary>
        /// FillSupportedDevices fills this in name order; each position matches a key of
        /// _supportDic.
        /// </summary>
        public ObservableCollection<SupportedDevice> SupportedTargets
        {
            get
            {
                return this._supportedTargets;
            }
        }

        public string DotNetInfo
        {
            get
            {
                return this._dotNetInfo;
            }
            set
            {
                this._dotNetInfo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Setting this also runs SelectionChanged, so the connection pages enabled in the UI
        /// follow the chosen device.
        /// </summary>
        public int SelectedDeviceIndex
        {
            get
            {
                return _selectedDeviceIndex;
            }
            set
            {
                _selectedDeviceIndex = value;
                OnPropertyChanged();
                SelectionChanged(value);
            }
        }
        /// <summary>
        /// Setting this runs LanguageChanged, which dereferences NmsData; before
        /// FillSupportedDevices has run, that throws NullReferenceException.
        /// </summary>
        public int SelectedLanguage
        {
            get
            {
                return this._selectedLanguage;
            }
            set
            {
                this._selectedLanguage = value;
                OnPropertyChanged();
                LanguageChanged(value);
            }
        }

        /// <summary>
        /// The index is cast to Language, and each view is given that language before its
        /// ApplyTransation call.
        /// </summary>
        private void LanguageChanged(int selectedIndex)
        {
            DisplayView.CurrentLanguage = (Language)selectedIndex;

            DisplayView.ApplyTransation();
            NmsData.CurrentLanguage = (Language)selectedIndex;
            NmsData.ApplyTransation();
        }
        /// <summary>
        /// Enables a page only if the chosen device lists that page's channel. Example: a device
        /// listing SERIAL and SNMPV2 gives true,false,false,false,true,false. An index with no
        /// entry, such as -1, enables all six pages. Each element is assigned in place, so a
        /// binding to the existing collection sees every change.
        /// </summary>
        private void SelectionChanged(int selectedIndex)
        {
            if (this._supportDic.ContainsKey(selectedIndex))
            {
                var supportedChannels = this._supportDic[selectedIndex].SupportedChannels;
                //channelmasks:Serial,modem,TCPIP,UDP,SNMPv2,SNMPv3
                this.ChannelMask[0] = supportedChannels.Contains(CommunicationChannels.SERIAL);
                this.ChannelMask[1] = supportedChannels.Contains(CommunicationChannels.MODEM);
                this.ChannelMask[2] = supportedChannels.Contains(CommunicationChannels.NMSTCP);
                this.ChannelMask[3] = supportedChannels.Contains(CommunicationChannels.UDP);
                this.ChannelMask[4] = supportedChannels.Contains(CommunicationChannels.SNMPV2);
                this.ChannelMask[5] = supportedChannels.Contains(CommunicationChannels.SNMPV3);
            }
            else
            {
                this.ChannelMask[0] = true;
                this.ChannelMask[1] = true;
                this.ChannelMask[2] = true;
                this.ChannelMask[3] = true;
                this.ChannelMask[4] = true;
                this.ChannelMask[5] = true;
            }
            
        }

        private void _serialportdata_PortCollectionChanged(object sender, SerialPortEvent e)
        {            
            if (e != null)
            {
                var actPorts = e.CurrentPorts;
                if (actPorts != null)
                {                    
                    // The diff is posted to the UI thread because AvailablePorts is bound to the
                    // view. BeginInvoke returns at once, so the SelectedPortIndex check below runs
                    // before the list is updated.
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(
                        () =>
                        {                            
                            // Both lists are snapshots taken with ToList, so added and removed can
                            // be enumerated while AvailablePorts itself changes. Example: shown
                            // COM1,COM3 and reported COM1,COM4 adds COM4 and removes COM3, leaving
                            // COM1,COM4; ports present in both lists stay where they are.
                            var oldlist = this.AvailablePorts.ToList();
                            var newList = actPorts.Keys.ToList();
                            var removed = oldlist.Except(newList);
                            var added = newList.Except(oldlist);
                            foreach (var item in added)
                            {
                                this.AvailablePorts.Add(item);
                            }
                            foreach (var item in removed)
                            {
                                this.AvailablePorts.Remove(item);
                            }
                        }                        
                        ));
                }
            }            
            // This runs on the event's thread even when e or its port map is null. A negative
            // index, such as the -1 that LoadSettings gets from a failed IndexOf, is reset to the
            // first port.
            if (SelectedPortIndex < 0)
                SelectedPortIndex = 0;
        }
        public string DebugLog
        {
            get
            {
                return this._debuglog;
            }
            set
            {
                this._debuglog = value;
                OnPropertyChanged();
            }
        }

        public int DetectCycles
        {
            get
            {
                return this._detectcycles;
            }
            set
            {
                this._detectcycles = value;
                OnPropertyChanged();
            }
        }
        
        public string DetectState
        {
            get
            {
                return this._detectstate;
            }
            set
            {
                this._detectstate = value;
                OnPropertyChanged();
            }
        }

        public int ScreenIndex
        {
            get
            {
                return this._screenindex;
            }
            set
            {
                this._screenindex = value;
                OnPropertyChanged();
            }
        }
        public int SelectedModeIndex
        {
            get
            {
                return this._selectedModeIndex;
            }
            set
            {
                this._selectedModeIndex = value;
                OnPropertyChanged();
            }
        }

        public System.Windows.Visibility RecoveryMode
        {
            get
            {
                return this._recoverymode;
            }
            set
            {
                this._recoverymode = value;
                OnPropertyChanged();
            }
        }

        public System.Windows.Visibility ForceIp
        {
            get
            {
                return this._forceIp;
            }
            set
            {
                this._forceIp = value;
                OnPropertyChanged();
            }
        }

        public System.Windows.Controls.UserControl ActControl
        {
            get
            {
                return this._actcontrol;
            }
            set
            {
                this._actcontrol = value;
                OnPropertyChanged();
            }
        }

        #region modemstuff
        public string PhoneNumber
        {
            get
            {
                return this._phonenumber;
            }
            set
            {
                this._phonenumber = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region serialstuff
        public ObservableCollection<string> AvailableBaudRates
        {
            get
            {
                return this._availablebaudrates;
            }            
        }

        public ObservableCollection<string> AvailablePorts
        {
            get
            {
                return this._availableports;
            }
        }

        public SerialInterfaceData SerialPortData
        {
            get
            {
                return this._serialportdata;
            }
        }
        #endregion

        #region UISelection
        /// <summary>
        /// This is a position in AvailablePorts and can be -1 after a failed lookup; the port
        /// handler and GetChannelSettings both treat a negative value as 0.
        /// </summary>
        public int SelectedPortIndex
        {
            get
            {
                return this._selectedPortIndex;
            }
            set
            {
                this._selectedPortIndex = value;
                OnPropertyChanged();
            }
        }
        public int SelectedBaudrateIndex
        {
            get
            {
                return this._selectedBaudrateIndex;
            }
            set
            {
                this._selectedBaudrateIndex = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region network
        public string TCPIPAddress
        {
            get
            {
                return this._tcpipaddress;
            }
            set
            {
                this._tcpipaddress = value;
                OnPropertyChanged();
            }
        }
        public string TCPPort
        {
            get
            {
                return this._tcpport;
            }
            set
            {
                this._tcpport = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region udp
        public string UDPIPAddress
        {
            get
            {
                return this._udpipaddress;
            }
            set
            {
                this._udpipaddress = value;
                OnPropertyChanged();
            }
        }
        public string UDPPort
        {
            get
            {
                return this._udpport;
            }
            set
            {
                this._udpport = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region snmpv2
        public string SNMPIPAddress
        {
            get
            {
                return this._snmpipaddress;
            }
            set
            {
                this._snmpipaddress = value;
                OnPropertyChanged();
            }
        }
        public string SNMPPort
        {
            get
            {
                return this._snmpport;
            }
            set
            {
                this._snmpport = value;
                OnPropertyChanged();
            }
        }

        public string SNMPWriteCommunity
        {
            get
            {
                return this._snmpwritecommunity;
            }
            set
            {
                this._snmpwritecommunity = value;
                OnPropertyChanged();
            }
        }

        public string SNMPReadCommunity
        {
            get
            {
                return this._snmpreadcommunity;
            }
            set
            {
                this._snmpreadcommunity = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region snmpv3

        public string UserName
        {
            get
            {
                return this._username;
            }
            set
            {
                this._username = value;
                OnPropertyChanged();
            }
        }
        public string PrivKey
        {
            get
            {
                return this._privkey;
            }
            set
            {
                this._privkey = value;
                OnPropertyChanged();
            }
        }
        public string AuthKey
        {
            get
            {
                return this._authkey;
            }
            set
            {
                this._authkey = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// UseAuth and UsePriv set the security level for the SNMPv3 and NMS pages; the serial and
        /// modem pages use UseAsAuthKey and UseAsPrivKey instead.
        /// </summary>
        public bool UseAuth
        {
            get
            {
                return this._useauth;
            }
            set
            {
                this._useauth = value;
                OnPropertyChanged();
            }
        }
        public bool UsePriv
        {
            get
            {
                return this._usepriv;
            }
            set
            {
                this._usepriv = value;
                OnPropertyChanged();
            }
        }
        public int SelectedAuthMode
        {
            get
            {
                return this._selectedauthmode;
            }
            set
            {
                this._selectedauthmode = value;
                OnPropertyChanged();
            }
        }
        public int SelectedPrivMode
        {
            get
            {
                return this._selectedprivmode;
            }
            set
            {
                this._selectedprivmode = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<string> AuthModes
        {
            get
            {
                return this._authmodes;
            }
        }
        public ObservableCollection<string> PrivModes
        {
            get
            {
                return this._privmodes;
            }
        }


        /// <summary>
        /// On the serial and modem pages this is sent either as the read community or as the SNMPv3
        /// auth key, depending on UseAsAuthKey.
        /// </summary>
        public string PasswordOne
        {
            get
            {
                return this._passwordOne;
            }
            set
            {
                this._passwordOne = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// On the serial and modem pages this is sent either as the write community or as the
        /// SNMPv3 priv key, depending on UseAsAuthKey.
        /// </summary>
        public string PasswordTwo
        {
            get
            {
                return this._passwordTwo;
            }
            set
            {
                this._passwordTwo = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// On the serial and modem pages, false sends SNMPVERSION 4 with the two passwords as
        /// communities, and true sends SNMPVERSION 5 with them as keys.
        /// </summary>
        public bool UseAsAuthKey
        {
            get
            {
                return this._useAsAuthkey;
            }
            set
            {
                this._useAsAuthkey = value;
                OnPropertyChanged();
            }
        }
        public bool UseAsPrivKey
        {
            get
            {
                return this._useAsprivKey;
            }
            set
            {
                this._useAsprivKey = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// The serial and modem pages send this user; the SNMPv3 and NMS pages send UserName, and
        /// the SNMPUSER switch sets both.
        /// </summary>
        public string UserID
        {
            get
            {
                return this._userID;
            }
            set
            {
                this._userID = value;
                OnPropertyChanged();
            }
        }
        #endregion

#region methods

        /// <summary>
        /// Only the piece after the first underscore is decoded and any later pieces are ignored.
        /// Input without an underscore changes nothing.
        /// </summary>
        internal void ProcessArgConfig(string argConfig)
        {
            // Argument "argConfig" is expected as "<Identifier>_<Base64 encoded Json>".
            // -> SPLIT "_" -> DECODE Data -> Json with the connection mode and its parameters

            var jsonExtract = argConfig.Split(new char[] { '_' }, StringSplitOptions.None);
            if (jsonExtract.Length > 1)
            {
                var base64args = jsonExtract[1];
                var jsonArgs = HelperClass.Base64Decode(base64args);

                // Deserializing to object yields a Json.NET token, which GetParameter then indexes
                // by name through dynamic binding.
                object data = Newtonsoft.Json.JsonConvert.DeserializeObject<object>(jsonArgs);

                // A missing or unreadable ConnectionMode matches no case. SERIAL and TCP are
                // recognized but change nothing, so only SNMP and MODEM configs update a field.
                switch (GetParameter(data, "ConnectionMode"))
                {
                    case SNMPMode:
                        {
                            string ipaddress = GetParameter(data, "IP");
                            this.SNMPIPAddress = ipaddress;
                            break;
                        }
                    case SerialMode:
                        break;
                    case ModemMode:
                        {
                            string phoneNumber = GetParameter(data, "MODEMPHONENUMBER");
                            this.PhoneNumber = phoneNumber;
                            break;
                        }
                    case TCPMode:
                        break;
                }
            }
        }

        /// <summary>
        /// Holds switches from AddCliParameter; GetChannelSettings copies them into every
        /// dictionary it builds.
        /// </summary>
        Dictionary<string, string> _extraSwitches;
        /// <summary>
        /// Dictionary.Add throws ArgumentException if the same switch name is added twice.
        /// </summary>
        internal void AddCliParameter(string switchName, string switchParameters)
        {
            _extraSwitches.Add(switchName, switchParameters);
        }

       
        /// <summary>
        /// Any exception from the dynamic index, or from converting its result to string, yields an
        /// empty string instead. This covers data that cannot be indexed by name.
        /// </summary>
        internal static string GetParameter(dynamic jsonData, string paramName)
        {                        
            try
            {
                return jsonData[paramName];
            }
            catch
            {
                return string.Empty; 
            }
        }

        private void ChangeHandler(object sender, EventArgs e)
        {
            var x = this._serialportdata.PortList.Values.ToList();
        }

        /// <summary>
        /// Maps the page index to a channel type and fills channelsettings with that channel's
        /// keys. Pages 0 and 1 are serial and modem, 2 is NMS over TCP, 3 UDP, 4 SNMPv2, 5 SNMPv3,
        /// 6 USB and 7 reverse TCP; any other index returns MODEM with only the extra switches.
        /// SNMPVERSION is the page index on pages 4, 5 and 7, always 4 on page 2, and 4 or 5 on
        /// pages 0 and 1.
        /// </summary>
        public CommunicationChannels GetChannelSettings(int pageindex, out Dictionary<string, string> channelsettings)
        {
            channelsettings = new Dictionary<string, string>();
            IPAddress ip;
            //add possible cli parameters            
            foreach (var item in _extraSwitches.Keys)
            {
                channelsettings.Add(item, _extraSwitches[item]);
            }
            int authIndex = 0;
            int privindex = 0;
            // True selects the community branch below and false the user-based branch.
            var detectAuthMode = !UseAsAuthKey;

            switch (pageindex)
            {
                case 0:
                case 1:
                    // The modem page shares all the serial settings and only adds the phone
                    // number.
                    if (pageindex == 1)
                    {
                        channelsettings.Add("MODEMPHONENUMBER", PhoneNumber);
                    }
                    // A negative port index is read as 0, and an index past the end gives an empty
                    // port name. Example: with ports COM1,COM2, index 5 gives an empty name and
                    // index -1 gives COM1.
                    int selIndex = SelectedPortIndex >= 0 ? SelectedPortIndex : 0; 
                    channelsettings.Add("SERIALPORTNAME", AvailablePorts.Count - 1 >= selIndex ? AvailablePorts.ElementAt(selIndex) : String.Empty);
                    // Unlike the port index, the baud rate index is not clamped. It must be 0 or 1
                    // for the two rates added in the constructor. SERIALBAUDRATE with an unlisted
                    // rate sets it to 0.
                    channelsettings.Add("SERIALBAUDRATE", AvailableBaudRates[SelectedBaudrateIndex]);
                    //Force ConnectionIP to localhost
                    if (detectAuthMode)
                    {
                        // Community branch: PasswordOne and PasswordTwo go out as the read and
                        // write communities, with SNMPVERSION 4.
                        channelsettings.Add("IP", "127.0.0.1");
                        channelsettings.Add("PORT", ChannelSerial.SerialLocalDefaultSNMPUDPPort.ToString());
                        channelsettings.Add("READCOMMUNITY", PasswordOne);
                        channelsettings.Add("WRITECOMMUNITY", PasswordTwo);
                        channelsettings.Add("SNMPVERSION", 4.ToString());
                    }
                    else
                    {
                        // User-based branch: PasswordOne becomes the auth key and PasswordTwo the
                        // priv key, with SNMPVERSION 5 and UserID as the user.
                        channelsettings.Add("READCOMMUNITY", SNMPReadCommunity);
                        channelsettings.Add("WRITECOMMUNITY", SNMPWriteCommunity);
                        channelsettings.Add("IP", "127.0.0.1");
                        channelsettings.Add("PORT", ChannelSerial.SerialLocalDefaultSNMPUDPPort.ToString());
                        channelsettings.Add("SNMPUSER", UserID);

                        channelsettings.Add("SNMPPRIV", PasswordTwo);
                        channelsettings.Add("SNMPAUTH", PasswordOne);
                        channelsettings.Add("SNMPVERSION", 5.ToString());
                        // Clamps the protocol indices into their lists. Example with one entry per
                        // list: -1 becomes 0 in the first step and stays 0 in the second. 3 stays
                        // 3 in the first step and becomes 0 in the second, so both cases yield the
                        // first entry.
                        authIndex = this._selectedauthmode > -1 ? this._selectedauthmode : 0;
                        authIndex = this._selectedauthmode < this._authmodes.Count ? authIndex : this._authmodes.Count-1;
                        privindex = this._selectedprivmode > -1 ? this._selectedprivmode : 0;
                        privindex = this._selectedprivmode < this._privmodes.Count ? privindex : this._privmodes.Count-1;
                        channelsettings.Add("SNMPAUTHPROT", this._authmodes[authIndex]);
                        channelsettings.Add("SNMPPRIVPROT", this._privmodes[privindex]);
                        //use auth and ore priv
                        if (UseAsAuthKey)
                        {
                            // UseAsAuthKey is true whenever this branch runs, so the level sent
                            // here is AP or ANP depending on UseAsPrivKey.
                            if (UseAsPrivKey)
                            {                                
                                channelsettings.Add("SNMPSECURITY", "AP");
                            }
                            else
                            {
                                channelsettings.Add("SNMPSECURITY", "ANP");
                            }
                        }
                        else
                        {
                            channelsettings.Add("SNMPSECURITY", "NANP");
                        }                        
                    }
                    // Both serial branches share this timeout.
                    channelsettings.Add("SNMPTIMEOUT", "7000");
                    // The cast returns whichever CommunicationChannels member has the value 0 or
                    // 1, so these two pages rely on the enum values matching them.
                    return (CommunicationChannels)pageindex;
                case 7:
                    // If HelperClass.IpParser accepts the text, the parsed address's string form
                    // is stored; otherwise the text goes in as typed. The later pages use the same
                    // pattern.
                    if (HelperClass.IpParser(TCPIPAddress, out ip))
                    {
                        channelsettings.Add(ChannelTCPSNMP.AddressIP, ip.ToString());
                    }
                    else
                    {
                        channelsettings.Add(ChannelTCPSNMP.AddressIP, TCPIPAddress);
                    }
                    // This page keys its address and port with the ChannelTCPSNMP names rather
                    // than IP and PORT, and it has the longest SNMP timeout in this method.
                    channelsettings.Add(ChannelTCPSNMP.Port, TCPPort);
                    channelsettings.Add("READCOMMUNITY", SNMPReadCommunity);
                    channelsettings.Add("WRITECOMMUNITY", SNMPWriteCommunity);
                    channelsettings.Add("SNMPVERSION", pageindex.ToString());
                    channelsettings.Add("SNMPTIMEOUT", "26000");
                    return CommunicationChannels.REVERSETCPIP;
                // Direct SNMPv2 page: the address, the port and the two communities.
                case 4:
                    if (HelperClass.IpParser(SNMPIPAddress, out ip))
                    {
                        channelsettings.Add("IP", ip.ToString());
                    }
                    else
                    {
                        channelsettings.Add("IP", SNMPIPAddress);
                    }
                    channelsettings.Add("PORT", SNMPPort);
                    channelsettings.Add("READCOMMUNITY", SNMPReadCommunity);
                    channelsettings.Add("WRITECOMMUNITY", SNMPWriteCommunity);
                    channelsettings.Add("SNMPVERSION", pageindex.ToString());
                    channelsettings.Add("SNMPTIMEOUT", "4000");
                    return CommunicationChannels.SNMPV2;
                // Direct SNMPv3 page: it reads UserName, PrivKey and AuthKey rather than the
                // serial page's UserID and passwords.
                case 5:
                    if (HelperClass.IpParser(SNMPIPAddress, out ip))
                    {
                        channelsettings.Add("IP", ip.ToString());
                    }
                    else
                    {
                        channelsettings.Add("IP", SNMPIPAddress);
                    }
                    channelsettings.Add("PORT", SNMPPort);
                    channelsettings.Add("SNMPUSER", UserName);
                    channelsettings.Add("SNMPPRIV", PrivKey);
                    channelsettings.Add("SNMPAUTH", AuthKey);
                    channelsettings.Add("SNMPVERSION", pageindex.ToString());
                    channelsettings.Add("SNMPTIMEOUT", "4500");
                    // Uses the same two-step clamping as the serial page.
                    authIndex = this._selectedauthmode > -1 ? this._selectedauthmode : 0;
                    authIndex = this._selectedauthmode < this._authmodes.Count ? authIndex : this._authmodes.Count-1;
                    privindex = this._selectedprivmode > -1 ? this._selectedprivmode : 0;
                    privindex = this._selectedprivmode < this._privmodes.Count ? privindex : this._privmodes.Count-1;
                    channelsettings.Add("SNMPAUTHPROT", this._authmodes[authIndex]);
                    channelsettings.Add("SNMPPRIVPROT", this._privmodes[privindex]);
                    // Auth without priv gives ANP and auth with priv gives AP. Without auth the
                    // level is NANP, whatever UsePriv holds.
                    if (UseAuth)
                    {
                        if (UsePriv)
                        {                            
                            channelsettings.Add("SNMPSECURITY", "AP");                            
                        }
                        else
                        {
                            channelsettings.Add("SNMPSECURITY", "ANP");                            
                        }
                    }
                    else
                    {
                        channelsettings.Add("SNMPSECURITY", "NANP");
                    }                    
                    return CommunicationChannels.SNMPV3;
                // NMS page: the target is named by device type and serial number and is reached
                // through the server at NmsData's address and port, while IP and PORT point at the
                // local endpoint as on the serial page. A selected device index of 0 or below
                // reads the first name, so an unset -1 does not go out of range.
                case 2:
                    //{ NMS device can connect using IP address | Or Serial number (that every device have) }
                    var deviceType = this.NmsData.SupportedDevices[this.NmsData.SelectedIndex > 0 ? this.NmsData.SelectedIndex : 0];
                    channelsettings.Add(ChannelTCPSNMP.TargetDeviceType, deviceType);
                    channelsettings.Add(ChannelTCPSNMP.TargetDeviceSerial, this._nmsData.SerialNumber);

                    if (HelperClass.IpParser(this.NmsData.ServerIpAddress, out ip))
                    {
                        channelsettings.Add(ChannelTCPSNMP.AddressIP, ip.ToString());
                    }
                    else
                    {
                        channelsettings.Add(ChannelTCPSNMP.AddressIP, this.NmsData.ServerIpAddress);
                    }
                    channelsettings.Add("IP", "127.0.0.1");
                    channelsettings.Add("PORT", ChannelSerial.SerialLocalDefaultSNMPUDPPort.ToString());
                    channelsettings.Add(ChannelTCPSNMP.Port, this.NmsData.Port.ToString());
                    channelsettings.Add("READCOMMUNITY", SNMPReadCommunity);
                    channelsettings.Add("WRITECOMMUNITY", SNMPWriteCommunity);
                    channelsettings.Add("SNMPVERSION", 4.ToString());
                    channelsettings.Add("SNMPTIMEOUT", "16000");
                    channelsettings.Add("SNMPUSER", this.UserName);
                    channelsettings.Add("SNMPPRIV", this.PrivKey);
                    channelsettings.Add("SNMPAUTH", this.AuthKey);
                    // Uses the same two-step clamping as the serial page.
                    authIndex = this._selectedauthmode > -1 ? this._selectedauthmode : 0;
                    authIndex = this._selectedauthmode < this._authmodes.Count ? authIndex : this._authmodes.Count-1;
                    privindex = this._selectedprivmode > -1 ? this._selectedprivmode : 0;
                    privindex = this._selectedprivmode < this._privmodes.Count ? privindex : this._privmodes.Count-1;
                    channelsettings.Add("SNMPAUTHPROT", this._authmodes[authIndex]);
                    channelsettings.Add("SNMPPRIVPROT", this._privmodes[privindex]);
                    if (this.UseAuth)
                    {
                        if (this.UsePriv)
                        {                            
                            channelsettings.Add("SNMPSECURITY", "AP");                            
                        }
                        else
                        {
                            channelsettings.Add("SNMPSECURITY", "ANP");                            
                        }
                    }
                    else
                    {
                        channelsettings.Add("SNMPSECURITY", "NANP");                        
                    }                       
                    return CommunicationChannels.TCPIP;
                // The UDP and USB pages return no settings beyond the extra switches.
                case 3:
                    return CommunicationChannels.UDP;
                case 6:
                    return CommunicationChannels.USB;
                default:
                    return CommunicationChannels.MODEM;
            }
        }
        /// <summary>
        /// Records a number and its remark in _phoneTargets and shows them as "number - remark" in
        /// PhoneHistory. It returns true only when the number is new. For an existing number, the
        /// remark is replaced, the old display entry is removed, and the method returns false.
        /// </summary>
        public bool AddPhoneHistoryEntry(string phoneNumber, string remark)
        {
            bool retVal = false;
            // The length test runs on the untrimmed text. Example: " 123 " has length 5 and
            // passes, and is then stored as "123".
            if (!String.IsNullOrEmpty(phoneNumber) && phoneNumber.Length > 4)
            {
                string number = phoneNumber.Trim();
                string remarks = remark ?? String.Empty;
                // This stays empty for a new number, so the queued Remove looks for an empty
                // string and normally finds nothing.
                string dupEntry = String.Empty;
                // if a new number is added, the history is ordered by the date it was added,
                // while existing numbers are overwritten
                // -> the auto complete list will be updated in both cases
                if (!this._phoneTargets.ContainsKey(number))
                {
                    _phoneTargets.Add(number, remarks);
                    retVal = true;
                }
                else
                {
                    // The old display text is rebuilt from the stored remark. Example: "12345"
                    // first saved with "office" and then re-added with "home" removes "12345 -
                    // office" and adds "12345 - home".
                    dupEntry = number + _phoneEntrySeparator + _phoneTargets[number];
                    _phoneTargets[number] = remark;
                }
                string entry = number + _phoneEntrySeparator + remarks;
                
                
                //does the number entry itself already exist in history?
                Application.Current.Dispatcher.BeginInvoke(new System.Action(
                        () =>
                        {
                            // This runs later on the UI thread because PhoneHistory is bound. The
                            // Contains check stops the same number and remark from being listed
                            // twice.
                            this._phoneHistory.Remove(dupEntry);
                            if (!_phoneHistory.Contains(entry))
                            {                  
                                this._phoneHistory.Add(entry);
                            }
                        }
                        ));
            }
            return retVal;
        }

        /// <summary>
        /// Copies the stored settings into the properties and returns false if an exception
        /// escapes, in which case the steps after the failing one are skipped. It needs NmsData,
        /// because the SelectedLanguage setter and the NMS server lines use it.
        /// </summary>
        public bool LoadSettings()
        {
            try
            {
                //phone history                                
                var phoneHistory = Properties.Settings.Default.PhoneHistory;
                if (phoneHistory != null)
                {
                    foreach (var entry in phoneHistory)
                    {
                        // Only the first two pieces are used, so if a remark contains the
                        // separator again, the rest of it is lost; entries without the separator
                        // are skipped.
                        var pair = entry.Split(new string[] { _phoneEntrySeparator }, StringSplitOptions.None);
                        if (pair.Length > 1)
                        {                        
                            // Each entry goes through AddPhoneHistoryEntry, so the list is rebuilt
                            // on the UI thread and repeated entries for one number collapse to the
                            // last remark.
                            this.AddPhoneHistoryEntry(pair[0], pair[1]);
                        }
                    }
                }

                this.SelectedLanguage = Properties.Settings.Default.Language;
                
                //channel parameters
                this.RefreshOnRequest = Properties.Settings.Default.RefreshOnRequest;
                // Stored indices are applied as they are; GetChannelSettings clamps them when it
                // reads them.
                this.SelectedAuthMode = Properties.Settings.Default.AuIndex;
                this.SelectedPrivMode = Properties.Settings.Default.PvIndex;
                this.SNMPIPAddress = Properties.Settings.Default.SNMPv3IP;
                this.UseAuth = Properties.Settings.Default.IsAuth;
                this.UsePriv = Properties.Settings.Default.IsPriv;
                this.SNMPPort = Properties.Settings.Default.SNMPv3Port;
                this.SNMPReadCommunity = Properties.Settings.Default.SNMPv2ReadCommunity;
                this.SNMPWriteCommunity = Properties.Settings.Default.SNMPv2WriteCommunity;
                this.PhoneNumber = Properties.Settings.Default.PhoneNumber;
                this.UseAsAuthKey = Properties.Settings.Default.AsAuth;
                this.UseAsPrivKey = Properties.Settings.Default.AsPriv;
                Application.Current.Dispatcher.BeginInvoke(new System.Action( //to properly setting combo index => to combobox handled under the dispatcher thread
                                                                                        () =>
                                                                                        {
                                                                                            try
                                                                                            {
                                                                                                // IndexOf gives -1 when the saved port is no longer
                                                                                                // present, and the port handler and
                                                                                                // GetChannelSettings then read that as 0.
                                                                                                SelectedPortIndex = this._availableports.IndexOf(Properties.Settings.Default.ComName);
                                                                                            }
                                                                                            catch (Exception) { }
                                                                                        }
                                                                                    ));
                this.UserID = Properties.Settings.Default.UserID;                
                // PassData.GetSafe unwraps each stored secret in its own try, so one unreadable
                // value does not stop the rest. On failure the two passphrases keep their previous
                // values, while the SNMPv3 key and user fields are cleared.
                try
                {
                    this.PasswordOne = PassData.GetSafe(Properties.Settings.Default.Passphrase1);
                }
                catch
                {                    
                }
                try
                {
                    this.PasswordTwo = PassData.GetSafe(Properties.Settings.Default.Passphrase2);
                }
                catch
                {                    
                }
                try
                {
                   this.PrivKey = PassData.GetSafe(Properties.Settings.Default.SNMPv3PVKey);
                }
                catch
                {
                    this.PrivKey = string.Empty;
                }
                try
                {
                    this.AuthKey = PassData.GetSafe(Properties.Settings.Default.SNMPv3AuKey);
                }
                catch
                {
                    this.AuthKey = String.Empty;
                }
                try
                {                    
                    this.UserName = PassData.GetSafe(Properties.Settings.Default.SNMPv3User);
                }
                catch
                {
                    this.UserName = String.Empty;
                }
                this.SelectedBaudrateIndex = Properties.Settings.Default.BaudRateIndex;
                this.NmsData.ServerIpAddress = Properties.Settings.Default.NMSServerIp;
                int port;
                // A stored port that does not parse as an integer leaves port at 0.
                int.TryParse(Properties.Settings.Default.NMSServerPort, out port);
                this.NmsData.Port = port;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Writes the properties back to Properties.Settings.Default and then calls Save. Any
        /// exception returns false before Save runs, although values already assigned stay in the
        /// settings object. It reads NmsData first, so FillSupportedDevices must have run.
        /// </summary>
        public bool SaveSettings()
        {
            try
            {
                //target                            
                Properties.Settings.Default.NMSServerIp = this.NmsData.ServerIpAddress;
                Properties.Settings.Default.NMSServerPort = this.NmsData.Port.ToString();
                //channel parameters

                Properties.Settings.Default.AuIndex = SelectedAuthMode;
                Properties.Settings.Default.PvIndex = SelectedPrivMode;
                Properties.Settings.Default.SNMPv3IP = SNMPIPAddress;
                Properties.Settings.Default.SNMPv3Port = SNMPPort;
                Properties.Settings.Default.IsAuth = UseAuth;
                Properties.Settings.Default.IsPriv = UsePriv;
                // Keys, the user name and the passphrases are stored through PassData.SetSafe,
                // matching the GetSafe calls in LoadSettings; null becomes an empty string first.
                Properties.Settings.Default.SNMPv3PVKey = PassData.SetSafe(this.PrivKey ?? string.Empty);
                Properties.Settings.Default.SNMPv3AuKey = PassData.SetSafe(this.AuthKey ?? string.Empty);
                Properties.Settings.Default.SNMPv3User = PassData.SetSafe(this.UserName ?? string.Empty);
                Properties.Settings.Default.SNMPv2ReadCommunity = this._snmpreadcommunity;
                Properties.Settings.Default.SNMPv2WriteCommunity = this._snmpwritecommunity;
                Properties.Settings.Default.PhoneNumber = this._phonenumber;
                Properties.Settings.Default.Passphrase1 = PassData.SetSafe(this.PasswordOne??string.Empty);
                Properties.Settings.Default.Passphrase2 = PassData.SetSafe(this.PasswordTwo ?? string.Empty);
                Properties.Settings.Default.AsAuth = UseAsAuthKey;
                Properties.Settings.Default.AsPriv = UseAsPrivKey;
                Properties.Settings.Default.UserID = UserID;
                // Invoke, unlike BeginInvoke, waits for the UI thread, so ComName is set before
                // Save runs. An out-of-range port index leaves the previous ComName in place.
                Application.Current.Dispatcher.Invoke(new System.Action(() =>
                                                                    {
                                                                        try
                                                                        {
                                                                            Properties.Settings.Default.ComName = this.AvailablePorts[SelectedPortIndex];
                                                                        }catch(Exception)
                                                                        {}
                                                                    }
                                                                     ));  
                Properties.Settings.Default.BaudRateIndex = this.SelectedBaudrateIndex;
                Properties.Settings.Default.Language = this.SelectedLanguage;
                Properties.Settings.Default.RefreshOnRequest = RefreshOnRequest;
                // The display entries are copied into a StringCollection in their current order,
                // ready for LoadSettings to split again.
                var phoneHistory = new System.Collections.Specialized.StringCollection();
                phoneHistory.AddRange(this._phoneHistory.ToArray());
                Properties.Settings.Default.PhoneHistory = phoneHistory;
                Properties.Settings.Default.Save();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            
        }
        /*
         * As the MainModul has just one list of supported Devices we have to consolidate
         * the Device(s) names into one list to fill the Target Device selection.
         * (if more than one device supports SAMPO protocol we have to manage the names that there new only one in the sorted list)
         */
        public void FillSupportedDevices(List<IPlugin> devices)
        {
            // Starts from an ANY entry carrying all nine channels, adds every plugin's devices,
            // merges entries that share a name, and rebuilds SupportedTargets, _supportDic and
            // NmsData from the merged list.
            List<SupportedDevice> supportedDevices = new List<SupportedDevice>();

            //Create the global any device
            string anyDevice = "ANY";
            List<CommunicationChannels> allChannels = new List<CommunicationChannels>();
            allChannels.Add(CommunicationChannels.MODEM);
            allChannels.Add(CommunicationChannels.REVERSETCPIP);
            allChannels.Add(CommunicationChannels.SERIAL);
            allChannels.Add(CommunicationChannels.SNMPV2);
            allChannels.Add(CommunicationChannels.SNMPV3);
            allChannels.Add(CommunicationChannels.TCPIP);
            allChannels.Add(CommunicationChannels.UDP);
            allChannels.Add(CommunicationChannels.USB);
            allChannels.Add(CommunicationChannels.NMSTCP);
            var any = new SupportedDevice(anyDevice, allChannels);
            supportedDevices.Add(any);
            //after this step we have a full list
            foreach (var plugin in devices)
            {
                var suppdev = plugin.GetSupportedDevices();
                // Plugins that return null are skipped.
                if (suppdev != null)
                {
                    supportedDevices.AddRange(suppdev);
                }
            }
            this._supportedTargets.Clear();
            int counter = 0;
            // The ANY entry is sorted along with the plugin names, so its position in the list
            // depends on those names.
            supportedDevices = supportedDevices.OrderBy(x => x.DeviceName).ToList();
            var bestOrderedDevices = new List<SupportedDevice>();
            var distinctnames = supportedDevices.Select(x => x.DeviceName).Distinct().ToList();
            foreach (string name in distinctnames)
            {
                var channels = new List<CommunicationChannels>();
                // Distinct compares the channel lists by reference, so two plugins passing equal
                // lists both contribute, and a merged device can list a channel twice. The
                // Contains checks in SelectionChanged give the same answer either way.
                supportedDevices
                    .Where(x => x.DeviceName.Equals(name)).Select(y => y.SupportedChannels)
                    .Distinct().ToList().ForEach(z =>
                    {                        
                        channels.AddRange(z); 
                    });
                bestOrderedDevices.Add(new SupportedDevice(name,channels));
            }
            bestOrderedDevices = bestOrderedDevices.OrderBy(x => x.DeviceName).ToList();
            foreach (var device in bestOrderedDevices)
            {
                this._supportedTargets.Add(device);
                // Keys follow the order of SupportedTargets, which is how the selected index from
                // the UI finds its device.
                this._supportDic.Add(counter, device);
                counter++;
            }
            // Keeping only names longer than three characters drops ANY from the NMS list, and
            // drops any plugin device with a name that short as well.
            var namelist = bestOrderedDevices.Where(x => x.DeviceName.Length > 3).Select(x => x.DeviceName).ToList();

            // The new view model replaces any earlier one, so NmsData is non-null only from this
            // point on.
            this._nmsData = new NMSConnectionViewModel(namelist);
            this._nmsData.Translate = this.Translator.GetDisplayNameFromMainModuleDictionary;
        }

        /// <summary>
        /// Returns an empty string when the selected index has no entry, as with -1 or before
        /// FillSupportedDevices has run.
        /// </summary>
        public string GetSelectedDevice()
        {
            var retVal = "";
            if (_supportDic.ContainsKey(this.SelectedDeviceIndex))
            {
                retVal = _supportDic[SelectedDeviceIndex].DeviceName;
            }
            return retVal;
        }

        
        /// <summary>
        /// Splits the input on '-' into switches and each switch on '=' into a name and a value,
        /// then updates the matching property; unknown names are ignored. Because '-' always
        /// splits, a value containing a hyphen is cut at it. Every case except the device
        /// description reads settingPair[1] directly, so those switches need an "=value" part.
        /// </summary>
        public void ProcessConnectionArgs(string args)
        {
            string[] settings = args.Split(new Char[] { '-' });
            foreach (var item in settings)
            {
                var settingPair = item.Split(new char[] { '=' });
                var settingKey = settingPair[0];
                switch (settingKey)
                {
                    case ProgMain.CLISwitches.DeviceDescription:
                        if (settingPair.Length > 1)
                        {
                            // The value has the form type:serial, where the serial part is
                            // optional. A type not found in NmsData's list selects the first
                            // entry.
                            var deviceLoad = settingPair[1].Split(new Char[] { ':' });
                            if (deviceLoad.Length > 1)
                            {
                                this.NmsData.SerialNumber = deviceLoad[1];
                            }
                            var searchindex = this.NmsData.SupportedDevices.IndexOf(deviceLoad[0]);
                            this.NmsData.SelectedIndex = searchindex >= 0 ? searchindex : 0;
                        }
                        break;
                    case ProgMain.CLISwitches.StartPage:
                    {
                        int pageId;
                        // A page id that is not a number becomes 0 through TryParse.
                        int.TryParse(settingPair[1], out pageId);
                        this.SelectedModeIndex = pageId;
                        break;
                    }
                    case "MODEMPHONENUMBER":
                    {
                        //phone number
                        this.PhoneNumber = settingPair[1];
                        break;
                    }
                    case "SERIALPORTNAME":
                    {
                        //Serial port name index
                        this.SelectedPortIndex = this.AvailablePorts.IndexOf(settingPair[1]) < 0 ? 0 : this.AvailablePorts.IndexOf(settingPair[1]);
                        break;
                    }
                    case "SERIALBAUDRATE":
                    {
                        //Serial baud rate
                        this.SelectedBaudrateIndex = this.AvailableBaudRates.IndexOf(settingPair[1]) < 0 ? 0 : this.AvailableBaudRates.IndexOf(settingPair[1]);
                        break;
                    }
                    case "IP":
                    {
                        // This sets only the SNMP address, not the TCP address used by the reverse
                        // page.
                        this.SNMPIPAddress = settingPair[1];
                        break;
                    }
                    case "READCOMMUNITY":
                    {
                        //SNMPv2 community read
                        this.SNMPReadCommunity = settingPair[1];
                        // PasswordOne is written by both READCOMMUNITY and SNMPAUTH, and whichever
                        // argument comes later wins. PasswordTwo behaves the same way with
                        // WRITECOMMUNITY and SNMPPRIV.
                        this.PasswordOne = settingPair[1];
                        break;
                    }
                    case "WRITECOMMUNITY":
                    {
                        //SNMPv2 community write
                        this.SNMPWriteCommunity = settingPair[1];
                        this.PasswordTwo = settingPair[1];
                        break;
                    }
                    case "SNMPUSER":
                    {
                        // The SNMPUSER switch sets the serial page's UserID and the SNMPv3
                        // UserName together.
                        this.UserID = settingPair[1];
                        //SNMPv3 User
                        this.UserName = settingPair[1];
                        break;
                    }
                    case "SNMPSECURITY":
                    {
                        //SNMPv3 security level
                        switch (settingPair[1])
                        {
                            case "NANP":
                            {
                                this.UseAsAuthKey = false;
                                this.UseAsPrivKey = false;
                                this.UseAuth = false;
                                this.UsePriv = false;
                                break;
                            }
                            case "ANP":
                            {
                                this.UseAsAuthKey = true;
                                this.UseAsPrivKey = false;
                                this.UseAuth = true;
                                this.UsePriv = false;
                                break;
                            }
                            case "AP":
                            {
                                this.UseAsAuthKey = true;
                                this.UseAsPrivKey = true;
                                this.UseAuth = true;
                                this.UsePriv = true;
                                break;
                            }
                        }
                        break;
                    }
                    case "SNMPPRIV":
                    {
                        this.PrivKey = settingPair[1];
                        this.PasswordTwo = settingPair[1];
                        break;
                    }
                    case "SNMPAUTH":
                    {
                        this.AuthKey = settingPair[1];
                        this.PasswordOne = settingPair[1];
                        break;
                    }
                    case "SNMPAUTHPROT":
                    {
                        // An unknown protocol name stores -1, which GetChannelSettings later
                        // clamps to the first entry.
                        this.SelectedAuthMode = this._authmodes.IndexOf(settingPair[1]);
                        break;
                    }
                    case "SNMPPRIVPROT":
                    {
                        this.SelectedPrivMode = this._privmodes.IndexOf(settingPair[1]);
                        break;
                    }
                    case ProgMain.CLISwitches.RefreshOnRequest:
                    {
                        bool refonreq = false;
                        // Any value other than true or false, in any letter case, leaves refonreq
                        // false.
                        bool.TryParse(settingPair[1], out refonreq);
                        this.RefreshOnRequest = refonreq;
                        break;
                    }
                }
            }
        }
#endregion
    }
}
