/*
 * Wraps Windows DPAPI with machine scope and a fixed entropy, converting UTF-8 text to and from
 * Base64 blobs. Anything protected here can be unprotected by any account on the same machine, but
 * not on another machine. The interface methods simply delegate to the static pair, which the
 * secrets configuration provider also calls directly.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using FenvaLin.Interfaces;

namespace ZalviRiaHostConfig
{
    public sealed class DpapiMachineProtector : ITokenCryptoService
    {
        // Optional, non-secret constant; reduces cross-app reuse on same machine.
        private static readonly byte[] Entropy = Encoding.UTF8.GetBytes("ZalviRia|Dpapi|v1|{7A162987-1FA3-49CF-8DE4-A2762E328872}");

        /// <summary>
        /// The Entropy bytes are part of the protection, so changing them makes previously stored
        /// values fail to unprotect.
        /// </summary>
        public static string ProtectToBase64(string plaintext)
        {
            if (plaintext == null) throw new ArgumentNullException(nameof(plaintext));
            var bytes = Encoding.UTF8.GetBytes(plaintext);
            var prot = ProtectedData.Protect(bytes, Entropy, DataProtectionScope.LocalMachine);
            return Convert.ToBase64String(prot);
        }

        public static string UnprotectFromBase64(string base64)
        {
            if (base64 == null) throw new ArgumentNullException(nameof(base64));
            // FromBase64String throws FormatException on malformed input. Unprotect throws
            // CryptographicException if the data came from another machine or used different
            // entropy.
            var bytes = ProtectedData.Unprotect(Convert.FromBase64String(base64), Entropy, DataProtectionScope.LocalMachine);
            return Encoding.UTF8.GetString(bytes);
        }

        public string Encrypt(string plainText) => ProtectToBase64(plainText);

        public string Decrypt(string cipherBase64) => UnprotectFromBase64(cipherBase64);
    }
}
