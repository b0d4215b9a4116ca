// Stand-in for the maker's communication library, which can't be had: only the members FenvaRia calls.
using System.Collections.Generic;

namespace IXVEFENCommunicationInterfaces.SNMPChannel
{
    public class UserParameterInfo
    {
        public string PValue { get; set; }
    }

    /// <summary>
    /// One row of a device's usmUserTable, by column number.
    /// </summary>
    public class SNMPv3User
    {
        public Dictionary<int, UserParameterInfo> UserSettings { get; set; }
    }

    /// <summary>
    /// Names for the usmUserTable values: protocol OIDs of RFC 3414 (and AES of RFC 3826),
    /// StorageType and RowStatus of RFC 2579. An unknown value is given back as it is.
    /// </summary>
    public static class SNMPv3UserManagement
    {
        private static readonly Dictionary<string, string> AuthModes = new Dictionary<string, string>
        {
            { "1.3.6.1.6.3.10.1.1.1", "none" },
            { "1.3.6.1.6.3.10.1.1.2", "MD5" },
            { "1.3.6.1.6.3.10.1.1.3", "SHA1" },
        };

        private static readonly Dictionary<string, string> PrivModes = new Dictionary<string, string>
        {
            { "1.3.6.1.6.3.10.1.2.1", "none" },
            { "1.3.6.1.6.3.10.1.2.2", "DES" },
            { "1.3.6.1.6.3.10.1.2.4", "AES" },
        };

        private static readonly string[] StorageTypes = { "other", "volatile", "nonVolatile", "permanent", "readOnly" };

        private static readonly string[] RowStatuses = { "active", "notInService", "notReady", "createAndGo", "createAndWait", "destroy" };

        public static string GetAuthMode(string oid)
        {
            return Lookup(AuthModes, oid);
        }

        public static string GetPrivMode(string oid)
        {
            return Lookup(PrivModes, oid);
        }

        public static string GetStorageType(string value)
        {
            return Numbered(StorageTypes, value);
        }

        public static string GetUserStatus(string value)
        {
            return Numbered(RowStatuses, value);
        }

        private static string Lookup(Dictionary<string, string> names, string oid)
        {
            return oid != null && names.TryGetValue(oid.Trim().TrimStart('.'), out string name) ? name : oid;
        }

        private static string Numbered(string[] names, string value)
        {
            return int.TryParse(value, out int number) && number >= 1 && number <= names.Length ? names[number - 1] : value;
        }
    }
}
