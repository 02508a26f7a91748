/*
 * Identifies the machine by hashing the first baseboard's manufacturer, product and serial number
 * from WMI, by default with SHA-256 over UTF-8, and returns the hash as Base64.
 */
using BrariRex.License.Forms.Internal;
using System;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace BrariRex.License.Forms.Services
{
    internal class MachineFingerprint : IMachineFingerprint
    {
        internal static string Separator = "|#|";
        private readonly Func<string, byte[]> hashFunction;
        private static Func<string, byte[]> defaultHash = input => SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(input));
        public MachineFingerprint() : this(defaultHash) { }

        /// <summary>
        /// Takes any hash function in place of SHA-256; null throws.
        /// </summary>
        public MachineFingerprint(Func<string, byte[]> hashFunction)
        {
            this.hashFunction = hashFunction ?? throw new ArgumentNullException(nameof(hashFunction));
        }

        public string GenerateFingerprint()
        {
            // Values are joined with |#|; if every lookup fails, the hashed text is just "|#||#|",
            // so a fingerprint is still produced.
            var values = GetMbValue("Manufacturer")
                + Separator
                + GetMbValue("Product")
                + Separator
                + GetMbValue("SerialNumber");
            return Convert.ToBase64String(hashFunction(values));
        }

        public string GetName() => Environment.MachineName;

        private static string GetMbValue(string key)
        {
            try
            {
                var baseboardSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BaseBoard");
                // Returns the key from the first baseboard found; no baseboard, or any error such
                // as a null property, yields an empty string.
                foreach (var queryObj in baseboardSearcher.Get())
                    return queryObj[key].ToString();
                return "";
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
