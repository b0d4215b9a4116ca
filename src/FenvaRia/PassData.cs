/*
 * Turns a string into a hex string of DPAPI ciphertext and back, using UTF-16 bytes, fixed extra
 * entropy and the current Windows user's scope. GetSafe recovers only text that SetSafe produced
 * for the same user with the same entropy; otherwise Unprotect throws CryptographicException.
 */
using CommonHelpers;
using System.Text;
using System.Security.Cryptography;

namespace FenvaRia
{
    class PassData
    {
        public static string SetSafe(string data)
        {
            byte[] dataasbytes = System.Text.Encoding.Unicode.GetBytes(data);
            byte[] entropy = System.Text.Encoding.Unicode.GetBytes("ENTROPY_PLACEHOLDER");
            byte[] encrypteddata = ProtectedData.Protect(dataasbytes, entropy, DataProtectionScope.CurrentUser);
            return HelperClass.ToHexString(encrypteddata);
        }

        public static string GetSafe(string data)
        {
            byte[] dataasbytes = HelperClass.ToHexBytes(data);
            byte[] entropy = Encoding.Unicode.GetBytes("ENTROPY_PLACEHOLDER");
            byte[] encrypteddata = ProtectedData.Unprotect(dataasbytes, entropy, DataProtectionScope.CurrentUser);
            return System.Text.Encoding.Unicode.GetString(encrypteddata);
        }
    }
}
