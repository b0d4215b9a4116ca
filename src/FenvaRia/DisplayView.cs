/*
 * Builds a fixed set of UI caption entries, each a CommandField with an identifier and a default
 * English caption, and exposes each one through a read-only property. The constructor creates them
 * all in IniFields, which also collects every entry into one list in a set order. ApplyTransation
 * walks that list and replaces each caption with the text the Translate delegate returns for the
 * entry's identifier and CurrentLanguage. It keeps the current caption when that text is null or
 * empty. Translate and CurrentLanguage must be set before ApplyTransation runs, and callers
 * holding an entry see its caption change in place because the entries are never replaced.
 */
namespace FenvaRia
{
    using IXVEFENPluginInterfaces;
    using CommonHelpers;
    using System.Collections.Generic;
    public class DisplayView : ITranslatable
    {
        /// <summary>
        /// Language handed to Translate for every entry; it holds whatever the setter last stored,
        /// and until then the type's default value.
        /// </summary>
        Language _currentlanguage;
        /// <summary>
        /// Lookup invoked once per entry by ApplyTransation; it is null until assigned, and calling
        /// ApplyTransation while it is null throws NullReferenceException on the first entry, since
        /// the list is never empty after construction.
        /// </summary>
        TranslateText _translate;
        /// <summary>
        /// Filled only by IniFields, in insertion order, and the only collection ApplyTransation
        /// reads, so an entry that has a field and property but is not added here is never
        /// translated.
        /// </summary>
        List<CommandField> _fieldList = null;
        /// <summary>
        /// Each of these entries is assigned once in IniFields and never reassigned, so the
        /// reference returned by its property stays the same for the object's whole life.
        /// </summary>
        CommandField _connectionType = null;
        CommandField _targetDevice = null;
        CommandField _connect = null;
        CommandField _serialConnection = null;
        CommandField _modem = null;
        CommandField _tcpip = null;
        CommandField _udp = null;
        CommandField _snmpv2 = null;
        CommandField _snmpv3 = null;
        CommandField _baudRate = null;
        CommandField _comPort = null;
        CommandField _phoneNumber = null;
        CommandField _userNameLabel = null;
        CommandField _readPassword = null;
        CommandField _writePassword = null;
        CommandField _authPassword = null;
        CommandField _encPassword = null;
        CommandField _useAuthLabel = null;
        CommandField _useEncLabel = null;
        CommandField _ipAddress = null;
        CommandField _port = null;
        CommandField _snmpCommunity = null;
        CommandField _read = null;
        CommandField _write = null;
        CommandField _authKeyLabel = null;
        CommandField _privKeyLabel = null;
        CommandField _securityParameters = null;
        CommandField _dotNet = null;
        CommandField _status = null;
        CommandField _deviceType = null;
        CommandField _deviceSerial = null;
        CommandField _autoRecovery = null;
        CommandField _recoveryArray = null;
        CommandField _languageLabel = null;
        CommandField _refreshOnRequest = null;

        #region Constructor
        /// <summary>
        /// IniFields runs here so every property is non-null and the list is populated before any
        /// caller can reach ApplyTransation.
        /// </summary>
        public DisplayView()
        {
            IniFields();
        }
        #endregion
        #region Properties
        /// <summary>
        /// Setting this does not retranslate anything; ApplyTransation has to be called again for
        /// the new language to take effect.
        /// </summary>
        public Language CurrentLanguage
        {
            get
            {
                return _currentlanguage;
            }

            set
            {
                _currentlanguage = value;
            }
        }

        /// <summary>
        /// The setter only stores the delegate; no caption changes until ApplyTransation is called.
        /// </summary>
        public TranslateText Translate
        {
            get
            {
                return _translate;
            }

            set
            {
                _translate = value;
            }
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Visits entries in the order IniFields added them and asks Translate for the text of each
        /// NameID in CurrentLanguage. For the entry with NameID "Port", a result of "" leaves
        /// "Port:" in place, while "Puerto:" replaces it. A second call with another language
        /// overwrites only the entries it finds text for; the others keep the first language's text
        /// rather than going back to the English default.
        /// </summary>
        public void ApplyTransation()
        {
            foreach (CommandField field in _fieldList)
            {
                string translation = Translate(field.NameID, CurrentLanguage);  //Check if translation is actual                
                // Null and empty results are treated alike, so a lookup that has no text for an
                // identifier cannot blank out a caption.
                field.DisplayName = string.IsNullOrEmpty(translation) ? field.DisplayName : translation;
            }
        }
        #endregion

        /// <summary>
        /// Like every entry property below, this has only a getter: callers can change members of
        /// the returned entry, such as its DisplayName, but cannot swap the entry out.
        /// </summary>
        public CommandField ConnectionType
        {
            get
            {
                return _connectionType;
            }
        }

        public CommandField TargetDevice
        {
            get
            {
                return _targetDevice;
            }
        }

        public CommandField Connect
        {
            get
            {
                return _connect;
            }
        }

        public CommandField SerialConnection
        {
            get
            {
                return _serialConnection;
            }
        }

        public CommandField Modem
        {
            get
            {
                return _modem;
            }
        }

        public CommandField TCPIP
        {
            get
            {
                return _tcpip;
            }
        }

        public CommandField UDP
        {
            get
            {
                return _udp;
            }
        }

        public CommandField SNMPV2
        {
            get
            {
                return _snmpv2;
            }
        }

        public CommandField SNMPV3
        {
            get
            {
                return _snmpv3;
            }
        }
        public CommandField BaudRate
        {
            get
            {
                return _baudRate;
            }
        }
        public CommandField ComPort
        {
            get
            {
                return _comPort;
            }
        }

        public CommandField PhoneNumber
        {
            get
            {
                return _phoneNumber;
            }
        }

        /// <summary>
        /// Label entries from here on follow the same pattern; each is created with a NameID equal
        /// to its property name.
        /// </summary>
        public CommandField UserNameLabel
        {
            get
            {
                return _userNameLabel;
            }
        }

        public CommandField ReadPassword
        {
            get
            {
                return _readPassword;
            }
        }

        public CommandField WritePassword
        {
            get
            {
                return _writePassword;
            }
        }

        public CommandField AuthPassword
        {
            get
            {
                return _authPassword;
            }
        }

        public CommandField EncPassword
        {
            get
            {
                return _encPassword;
            }
        }

        public CommandField UseAuthLabel
        {
            get
            {
                return _useAuthLabel;
            }
        }

        public CommandField UseEncLabel
        {
            get
            {
                return _useEncLabel;
            }
        }

        public CommandField IPAddress
        {
            get
            {
                return _ipAddress;
            }
        }

        public CommandField Port
        {
            get
            {
                return _port;
            }
        }

        public CommandField SNMPCommunity
        {
            get
            {
                return _snmpCommunity;
            }
        }

        public CommandField Read
        {
            get
            {
                return _read;
            }
        }

        public CommandField Write
        {
            get
            {
                return _write;
            }
        }

        public CommandField AuthKeyLabel
        {
            get
            {
                return _authKeyLabel;
            }
        }

        public CommandField PrivKeyLabel
        {
            get
            {
                return _privKeyLabel;
            }
        }

        public CommandField SecurityParameters
        {
            get
            {
                return _securityParameters;
            }
        }

        /// <summary>
        /// The default caption of this entry contains a {0} slot; ApplyTransation replaces the
        /// whole text, so a translation that leaves out the slot also drops it from what is shown.
        /// </summary>
        public CommandField DotNet
        {
            get
            {
                return _dotNet;
            }
        }

        public CommandField Status
        {
            get
            {
                return _status;
            }
        }

        public CommandField DeviceType
        {
            get
            {
                return _deviceType;
            }
        }

        public CommandField DeviceSerial
        {
            get
            {
                return _deviceSerial;
            }
        }
        
        public CommandField AutoRecovery
        {
            get
            {
                return _autoRecovery;
            }
        }

        public CommandField RecoveryArray
        {
            get
            {
                return _recoveryArray;
            }
        }

        public CommandField LanguageLabel
        {
            get
            {
                return _languageLabel;
            }
        }

        /// <summary>
        /// Last entry created and added by IniFields, so it is also the last one ApplyTransation
        /// visits.
        /// </summary>
        public CommandField RefreshOnRequest
        {
            get
            {
                return _refreshOnRequest;
            }
        }
        #region private
        /// <summary>
        /// Each block builds a config with chained SetNameID and SetDisplayName calls, constructs
        /// the entry from it, stores the entry in its field and appends it to _fieldList. NameID is
        /// the key passed to Translate, and DisplayName is the caption shown until a translation
        /// replaces it. The single Config variable is reused, but each block assigns a fresh
        /// CommandFieldConfig before building its entry.
        /// </summary>
        void IniFields()
        {
            CommandFieldConfig Config = null;
            // Created anew here, and since only the constructor calls this method, the list ends
            // up holding exactly one reference to each of the 35 entries.
            _fieldList = new List<CommandField>();

            //Tab Command View
            Config = new CommandFieldConfig().SetNameID("TargetDevice").SetDisplayName("Target Device");
            // TargetDevice goes in first even though ConnectionType is declared first; list order,
            // and so translation order, follows this method rather than field declaration order.
            _targetDevice = new CommandField(Config, null, "---");
            _fieldList.Add(_targetDevice);

            Config = new CommandFieldConfig().SetNameID("ConnectionType").SetDisplayName("CONNECTION TYPE");
            _connectionType = new CommandField(Config, null, "---");
            _fieldList.Add(_connectionType);

            Config = new CommandFieldConfig().SetNameID("Connect").SetDisplayName("CONNECT");
            _connect = new CommandField(Config, null, "---");
            _fieldList.Add(_connect);

            //Serial Tab
            Config = new CommandFieldConfig().SetNameID("SerialConnection").SetDisplayName("Serial Connection");
            _serialConnection = new CommandField(Config, null, "---");
            _fieldList.Add(_serialConnection);

            //Modem
            Config = new CommandFieldConfig().SetNameID("Modem").SetDisplayName("Modem");
            _modem = new CommandField(Config, null, "---");
            _fieldList.Add(_modem);

            //TCPIP
            Config = new CommandFieldConfig().SetNameID("TCPIP").SetDisplayName("TCP/IP");
            _tcpip = new CommandField(Config, null, "---");
            _fieldList.Add(_tcpip);

            //UDP
            Config = new CommandFieldConfig().SetNameID("UDP").SetDisplayName("UDP");
            _udp = new CommandField(Config, null, "---");
            _fieldList.Add(_udp);

            Config = new CommandFieldConfig().SetNameID("SNMPV2").SetDisplayName("SNMPV2");
            _snmpv2 = new CommandField(Config, null, "---");
            _fieldList.Add(_snmpv2);

            Config = new CommandFieldConfig().SetNameID("SNMPV3").SetDisplayName("SNMPV3");
            _snmpv3 = new CommandField(Config, null, "---");
            _fieldList.Add(_snmpv3);

            Config = new CommandFieldConfig().SetNameID("BaudRate").SetDisplayName("Baudrate:");
            _baudRate = new CommandField(Config, null, "---");
            _fieldList.Add(_baudRate);

            Config = new CommandFieldConfig().SetNameID("ComPort").SetDisplayName("Com port:");
            _comPort = new CommandField(Config, null, "---");
            _fieldList.Add(_comPort);

            Config = new CommandFieldConfig().SetNameID("PhoneNumber").SetDisplayName("Phone Number:");
            _phoneNumber = new CommandField(Config, null, "---");
            _fieldList.Add(_phoneNumber);

            Config = new CommandFieldConfig().SetNameID("UserNameLabel").SetDisplayName("Username:");
            _userNameLabel = new CommandField(Config, null, "---");
            _fieldList.Add(_userNameLabel);

            Config = new CommandFieldConfig().SetNameID("ReadPassword").SetDisplayName("Read Password");
            _readPassword = new CommandField(Config, null, "---");
            _fieldList.Add(_readPassword);

            Config = new CommandFieldConfig().SetNameID("WritePassword").SetDisplayName("Write Password");
            _writePassword = new CommandField(Config, null, "---");
            _fieldList.Add(_writePassword);

            Config = new CommandFieldConfig().SetNameID("AuthPassword").SetDisplayName("Authentication Password");
            _authPassword = new CommandField(Config, null, "---");
            _fieldList.Add(_authPassword);

            Config = new CommandFieldConfig().SetNameID("EncPassword").SetDisplayName("Encryption Password");
            _encPassword = new CommandField(Config, null, "---");
            _fieldList.Add(_encPassword);

            Config = new CommandFieldConfig().SetNameID("UseAuthLabel").SetDisplayName("Use Authentication");
            _useAuthLabel = new CommandField(Config, null, "---");
            _fieldList.Add(_useAuthLabel);

            Config = new CommandFieldConfig().SetNameID("UseEncLabel").SetDisplayName("Use Encryption");
            _useEncLabel = new CommandField(Config, null, "---");
            _fieldList.Add(_useEncLabel);

            Config = new CommandFieldConfig().SetNameID("IPAddress").SetDisplayName("IP Address:");
            _ipAddress = new CommandField(Config, null, "---");
            _fieldList.Add(_ipAddress);

            Config = new CommandFieldConfig().SetNameID("Port").SetDisplayName("Port:");
            _port = new CommandField(Config, null, "---");
            _fieldList.Add(_port);

            Config = new CommandFieldConfig().SetNameID("SNMPCommunity").SetDisplayName("SNMP Communities");
            _snmpCommunity = new CommandField(Config, null, "---");
            _fieldList.Add(_snmpCommunity);

            Config = new CommandFieldConfig().SetNameID("Read").SetDisplayName("Read:");
            _read = new CommandField(Config, null, "---");
            _fieldList.Add(_read);

            Config = new CommandFieldConfig().SetNameID("Write").SetDisplayName("Write:");
            _write = new CommandField(Config, null, "---");
            _fieldList.Add(_write);

            Config = new CommandFieldConfig().SetNameID("AuthKeyLabel").SetDisplayName("Authentication Key:");
            _authKeyLabel = new CommandField(Config, null, "---");
            _fieldList.Add(_authKeyLabel);

            Config = new CommandFieldConfig().SetNameID("PrivKeyLabel").SetDisplayName("Privacy Key:");
            _privKeyLabel = new CommandField(Config, null, "---");
            _fieldList.Add(_privKeyLabel);

            Config = new CommandFieldConfig().SetNameID("SecurityParameters").SetDisplayName("Security parameters");
            _securityParameters = new CommandField(Config, null, "---");
            _fieldList.Add(_securityParameters);

            // The {0} in this caption is a composite-format slot; a translation for DotNet has to
            // keep it for the slot to survive.
            Config = new CommandFieldConfig().SetNameID("DotNet").SetDisplayName("Detected dotNet version: {0}");
            _dotNet = new CommandField(Config, null, "---");
            _fieldList.Add(_dotNet);

            Config = new CommandFieldConfig().SetNameID("Status").SetDisplayName("Status:");
            _status = new CommandField(Config, null, "---");
            _fieldList.Add(_status);
			
			// This caption carries its own input-format hint and example, so any translation for
			// DeviceType replaces the hint together with the label.
			Config = new CommandFieldConfig().SetNameID("DeviceType").SetDisplayName("Device Type(BXXXXX format, no leading ’B’ is needed –> e.g. BRTS28 as RTS28):");
            _deviceType = new CommandField(Config, null, "---");
            _fieldList.Add(_deviceType);

            Config = new CommandFieldConfig().SetNameID("DeviceSerial").SetDisplayName("Device Serial(XXXXX format):");
            _deviceSerial = new CommandField(Config, null, "---");
            _fieldList.Add(_deviceSerial);
            
            Config = new CommandFieldConfig().SetNameID("AutoRecovery").SetDisplayName("Perform Auto Recovery");
            _autoRecovery = new CommandField(Config, null, "---");
            _fieldList.Add(_autoRecovery);

            Config = new CommandFieldConfig().SetNameID("RecoveryArray").SetDisplayName("Set Recovery Array");
            _recoveryArray = new CommandField(Config, null, "---");
            _fieldList.Add(_recoveryArray);

            Config = new CommandFieldConfig().SetNameID("LanguageLabel").SetDisplayName("Language");
            _languageLabel = new CommandField(Config, null, "---");
            _fieldList.Add(_languageLabel);

            // Last block; a new entry added after it also needs its own field, property and
            // _fieldList.Add call to be exposed and translated.
            Config = new CommandFieldConfig().SetNameID("RefreshOnRequest").SetDisplayName("Refresh On Request Mode");
            _refreshOnRequest = new CommandField(Config, null, "---");
            _fieldList.Add(_refreshOnRequest);
		}
        #endregion
	}
}
