// Stand-in for the maker's CommonDeviceModules library, which can't be had: only the members
// FenvaRia calls. Its tables hold every name the program asks for; the English texts are the
// program's own defaults.
using System.Collections.Generic;
using IXVEFENPluginInterfaces;

namespace CommonDeviceModules.Translate
{
    public class Translator
    {
        private static readonly Dictionary<string, string> English = new Dictionary<string, string>
        {
            { "TargetDevice", "Target Device" },
            { "ConnectionType", "CONNECTION TYPE" },
            { "Connect", "CONNECT" },
            { "SerialConnection", "Serial Connection" },
            { "Modem", "Modem" },
            { "TCPIP", "TCP/IP" },
            { "UDP", "UDP" },
            { "SNMPV2", "SNMPV2" },
            { "SNMPV3", "SNMPV3" },
            { "BaudRate", "Baudrate:" },
            { "ComPort", "Com port:" },
            { "PhoneNumber", "Phone Number:" },
            { "UserNameLabel", "Username:" },
            { "ReadPassword", "Read Password" },
            { "WritePassword", "Write Password" },
            { "AuthPassword", "Authentication Password" },
            { "EncPassword", "Encryption Password" },
            { "UseAuthLabel", "Use Authentication" },
            { "UseEncLabel", "Use Encryption" },
            { "IPAddress", "IP Address:" },
            { "Port", "Port:" },
            { "SNMPCommunity", "SNMP Communities" },
            { "Read", "Read:" },
            { "Write", "Write:" },
            { "AuthKeyLabel", "Authentication Key:" },
            { "PrivKeyLabel", "Privacy Key:" },
            { "SecurityParameters", "Security parameters" },
            { "DotNet", "Detected dotNet version: {0}" },
            { "Status", "Status:" },
            { "DeviceType", "Device Type(BXXXXX format, no leading ’B’ is needed –> e.g. BRTS28 as RTS28):" },
            { "DeviceSerial", "Device Serial(XXXXX format):" },
            { "AutoRecovery", "Perform Auto Recovery" },
            { "RecoveryArray", "Set Recovery Array" },
            { "LanguageLabel", "Language" },
            { "RefreshOnRequest", "Refresh On Request Mode" },
            { "ChannelNMS", "NMS" },
            { "StateInit", "Idle" },
            { "StateDetect", "Searching for device..." },
            { "StateTimeout", "Device not found" },
            { "StateDeviceLost", "Device lost" },
        };

        private static readonly Dictionary<string, string> Hungarian = new Dictionary<string, string>
        {
            { "TargetDevice", "Céleszköz" },
            { "ConnectionType", "KAPCSOLAT TÍPUSA" },
            { "Connect", "CSATLAKOZÁS" },
            { "SerialConnection", "Soros kapcsolat" },
            { "Modem", "Modem" },
            { "TCPIP", "TCP/IP" },
            { "UDP", "UDP" },
            { "SNMPV2", "SNMPV2" },
            { "SNMPV3", "SNMPV3" },
            { "BaudRate", "Átviteli sebesség:" },
            { "ComPort", "Soros port:" },
            { "PhoneNumber", "Telefonszám:" },
            { "UserNameLabel", "Felhasználónév:" },
            { "ReadPassword", "Olvasási jelszó" },
            { "WritePassword", "Írási jelszó" },
            { "AuthPassword", "Hitelesítési jelszó" },
            { "EncPassword", "Titkosítási jelszó" },
            { "UseAuthLabel", "Hitelesítés használata" },
            { "UseEncLabel", "Titkosítás használata" },
            { "IPAddress", "IP-cím:" },
            { "Port", "Port:" },
            { "SNMPCommunity", "SNMP közösségek" },
            { "Read", "Olvasás:" },
            { "Write", "Írás:" },
            { "AuthKeyLabel", "Hitelesítési kulcs:" },
            { "PrivKeyLabel", "Titkosítási kulcs:" },
            { "SecurityParameters", "Biztonsági paraméterek" },
            { "DotNet", "Észlelt dotNet verzió: {0}" },
            { "Status", "Állapot:" },
            { "DeviceType", "Eszköztípus (BXXXXX formátum, a kezdő ’B’ elhagyható –> pl. BRTS28 helyett RTS28):" },
            { "DeviceSerial", "Eszköz sorozatszáma (XXXXX formátum):" },
            { "AutoRecovery", "Automatikus helyreállítás" },
            { "RecoveryArray", "Helyreállítási tömb beállítása" },
            { "LanguageLabel", "Nyelv" },
            { "RefreshOnRequest", "Frissítés kérésre" },
            { "ChannelNMS", "NMS" },
            { "StateInit", "Tétlen" },
            { "StateDetect", "Eszköz keresése..." },
            { "StateTimeout", "Az eszköz nem található" },
            { "StateDeviceLost", "Az eszköz elveszett" },
        };

        /// <summary>
        /// The text of a name in the given language, or null when it has none.
        /// </summary>
        public string GetDisplayNameFromMainModuleDictionary(string nameID, Language language)
        {
            var table = language == Language.Hungarian ? Hungarian : English;
            return nameID != null && table.TryGetValue(nameID, out string text) ? text : null;
        }
    }
}
