// Stand-in for the maker's CommonHelpers library, which can't be had: only the members FenvaRia calls.
using System;
using System.ComponentModel;
using System.Net;
using System.Reflection;
using System.Text;

namespace CommonHelpers
{
    public static class HelperClass
    {
        /// <summary>
        /// The version of the running framework (the file version of its core library), and
        /// whether it is 4.8 or later.
        /// </summary>
        public static bool IsDotNetOk(out string version)
        {
            var fileversion = typeof(object).Assembly.GetCustomAttribute<AssemblyFileVersionAttribute>()?.Version;
            if (Version.TryParse(fileversion, out Version parsed))
            {
                version = parsed.ToString();
                return parsed >= new Version(4, 8);
            }
            version = Environment.Version.ToString();
            return false;
        }

        public static string ToHexString(byte[] data)
        {
            return BitConverter.ToString(data).Replace("-", string.Empty);
        }

        public static byte[] ToHexBytes(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return bytes;
        }

        public static string Base64Decode(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        public static bool IpParser(string text, out IPAddress address)
        {
            return IPAddress.TryParse(text, out address);
        }
    }

    public static class EnumExtensions
    {
        /// <summary>
        /// The [Description] text of an enum value, or its name when it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }
    }
}
