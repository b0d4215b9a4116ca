/*
 * View model for an NMS connection form. It exposes port, server IP, serial number and selected
 * device index as properties that raise change notifications, plus five labelled CommandField
 * objects. The constructor builds those fields and records them in _fieldList. ApplyTransation
 * later walks that list and replaces each field's display name with the text Translate returns for
 * its NameID in CurrentLanguage, so Translate and CurrentLanguage must be set before it is called.
 */
using IXVEFENPluginInterfaces;
using CommonHelpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FenvaRia.ViewModels
{
    public class NMSConnectionViewModel : NormalNotify, ITranslatable
    {
        /// <summary>
        /// Holds every CommandField created in the constructor, in creation order. ApplyTransation
        /// translates exactly these, so a new field must be added here to be translated.
        /// </summary>
        protected List<CommandField> _fieldList;

        private int _port;
        private string _serverIpAddress;
        private string _serialNumber;
        private int _selectedIndex;
        private Language _currentlanguage;
        private TranslateText _translate;

        public NMSConnectionViewModel(List<string> supportedDevices)
        {
            // Copies the list into an ObservableCollection, so later changes to the caller's list
            // are not reflected; a null list throws.
            SupportedDevices = new ObservableCollection<string>(supportedDevices);

            _fieldList = new List<CommandField>();

            // Each NameID doubles as the translation key in ApplyTransation. The display name
            // given here stays in use when no translation is found.
            var configField = new CommandFieldConfig().SetNameID("TargetDevice").SetDisplayName("Target Device Type:");
            DeviceTypeName = new CommandField(configField, null, "---");
            _fieldList.Add(DeviceTypeName);

            configField = new CommandFieldConfig().SetNameID("Port").SetDisplayName("Port:");
            PortName = new CommandField(configField, null, "---");
            _fieldList.Add(PortName);

            configField = new CommandFieldConfig().SetNameID("IPAddress").SetDisplayName("IP Address:");
            ServerIpName = new CommandField(configField, null, "---");
            _fieldList.Add(ServerIpName);

            configField = new CommandFieldConfig().SetNameID("DeviceSerial").SetDisplayName("Device Serial Number:");
            DeviceSerialName = new CommandField(configField, null, "---");
            _fieldList.Add(DeviceSerialName);

            configField = new CommandFieldConfig().SetNameID("ChannelNMS").SetDisplayName("NMS");
            ChannelName = new CommandField(configField, null, "---");
            _fieldList.Add(ChannelName);
        }
        public CommandField ChannelName { get; protected set; }

        public CommandField PortName { get; protected set; }

        public CommandField ServerIpName { get; protected set; }

        public CommandField DeviceTypeName { get; protected set; }

        public CommandField DeviceSerialName { get; protected set; }

        public ObservableCollection<string> SupportedDevices { get; protected set; }
        public int Port 
        { 
            get => _port; 
            set
            {
                _port = value;
                OnPropertyChanged(nameof(Port));
            }
        }
        public string ServerIpAddress 
        { 
            get => _serverIpAddress; 
            set
            {
                _serverIpAddress = value;
                OnPropertyChanged(nameof(ServerIpAddress));
            }
        }
        public string SerialNumber 
        { 
            get => _serialNumber; 
            set
            {
                _serialNumber = value;
                OnPropertyChanged(nameof(SerialNumber));
            }
        }
        public int SelectedIndex 
        { 
            get => _selectedIndex; 
            set 
            {
                _selectedIndex = value;
                OnPropertyChanged(nameof(SelectedIndex));
            }
        }

        /// <summary>
        /// Unlike the properties above, CurrentLanguage and Translate raise no change notification.
        /// </summary>
        public Language CurrentLanguage 
        { 
            get => _currentlanguage; 
            set
            {
                _currentlanguage = value;
            }
        }
        public TranslateText Translate 
        { 
            get => _translate; 
            set
            {
                _translate = value;
            }
        }

        public void ApplyTransation()
        {
            foreach (var item in _fieldList)
            {
                // Invokes the Translate delegate with the field's key and the current language. It
                // throws if Translate has not been set.
                string result = this.Translate(item.NameID, this.CurrentLanguage);
                // Null or empty results keep the existing text. For example, if Translate returns
                // an empty string for Port, the label stays "Port:".
                item.DisplayName = !string.IsNullOrEmpty(result) ? result : item.DisplayName;
            }
        }

    }
}
