// Stand-in for the maker's communication library, which can't be had: only the members FenvaRia
// calls. It stands in for the SNMP writes to a device, which these machines have no link to.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;

namespace IXVEFENCommunicationInterfaces.SNMPChannel
{
    /// <summary>
    /// Keeps one recovery array per device address (the parameters' IP and PORT).
    /// </summary>
    public static class RecoveryHelper
    {
        private static readonly ConcurrentDictionary<string, string> RecoveryArrays = new ConcurrentDictionary<string, string>();

        public static string GetRecoveryArray(Dictionary<string, string> parameters)
        {
            return RecoveryArrays.TryGetValue(Address(parameters), out string array) ? array : null;
        }

        public static bool SetRecoveryArray(Dictionary<string, string> parameters, string recoveryArray)
        {
            RecoveryArrays[Address(parameters)] = recoveryArray;
            return true;
        }

        /// <summary>A recovery needs the device's type and serial.</summary>
        public static bool PerformRecovery(Dictionary<string, string> parameters, string deviceType, string deviceSerial)
        {
            return !string.IsNullOrWhiteSpace(deviceType) && !string.IsNullOrWhiteSpace(deviceSerial);
        }

        /// <summary>The new address and gateway must parse as IP addresses.</summary>
        public static bool PerformIpRecovery(Dictionary<string, string> parameters, string newIp, string newGateway, int timeout)
        {
            return IPAddress.TryParse(newIp, out _) && IPAddress.TryParse(newGateway, out _);
        }

        private static string Address(Dictionary<string, string> parameters)
        {
            parameters.TryGetValue("IP", out string ip);
            parameters.TryGetValue("PORT", out string port);
            return ip + ":" + port;
        }
    }
}
