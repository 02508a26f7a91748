/*
 * Implements ICryptoService with one RSA public key held as a Base64 modulus and exponent, either
 * the built-in pair or a pair passed to the constructor. Each call imports the key into a fresh
 * provider and disposes it, so no state is kept between calls. Encryption converts the text to
 * UTF-8, applies OAEP and returns Base64. Verification checks an SHA-256 signature over Base64
 * data.
 */
using System.Security.Cryptography;
using System.Text;
using BrariRex.License.Forms.Internal;

namespace BrariRex.License.Forms.Services
{
    internal class RsaCryptoService : ICryptoService
    {
        /// <summary>
        /// The Base64 modulus is spliced into the key XML, so replacing it changes which signatures
        /// verify.
        /// </summary>
        private string keyMod = "sw95cfacIXgnl0PM6IxF64wRwcw2HkDqhf/5bhyWd1Nlg1wJyjqp/wLjfy0Z0uBRAYwjDroqKZcc6by2pUhbapw+cePtuYDrJPow3yjfoV/ERPquybtCGg/mNGfcDItv2wmnEJy0Y/eksBnEi/EtYGFIVRIPbsii2klGFOlkhWWLg+k3lVeqAT2EUoP4mJZXp2iW1f2aes1/Gn/rE/1APguY7vJAo/Rb5fdDzrnmhD/Ijs8QfeYVEnPRvkRFmVnjhbwNDnLbE1BBgpqb+Spye0axHHsy/vdQ4FkW5qpZ1nAZSwoBQ7EUEPcqkpsRbxQL2zvP7jIWz/Whp2NdN1lwaKSFfBNP7OQH+UYV4SVkPWhn9L+5Hlz6PFzrLqYkI6u9Y4bObfhldrDNEI/74XsIq7MritGZpwbHJsYM7QguufL6UiTMl8XkA/aaRXHQPu3yuPLRC8TLFt0J/j4P0M2Q/loapWdD3McCPHiUFqmkmPGXrdUPCYd3qM963JSE+rGqEfyIF1tPSQQyLz3FM3MdhwrVcvAnb5Ag/6nfgF0SWQ9WyTeK0N/hQbUnBhxpTy0JUBSttPXnJyKSp0Ye1qRiZA45+R/tCkFwMPRxiWqJqelTP7e8O87a5Yd/2hXZtDOT5QI8/Qc7H8qzRFGrMSlDjTd9Uo1A+R0RlopEbn4txltMlwOxvdFpTBp/+2c71AJu0RQ2B/IUqyLaq9evJu8lIhamlEC2/cn8I8OqFatCEd6niPVLzZksnu3zQQyS+HvTFKF+aeMefZNU0bVGK834sBZAsi/ijQeuPdWlU3Jlx5qnjn65GUuS8FUdTI9LVyqZot+iSE06c5A3AFogVpfe/OpArkfEsoPt6Ks2O1R5VSqIwSEYooCFKfTNIfHBvz2A8UCRzUlr5Fh5mN37IOAj776wWQ9ZSSeR870AA4t0VvziKsp4/fUV/V+cgA9tF4S58wSq+sndgYEXV9oZanVxtLSSLTTcl8clLL7VbILIbqIryxLVkc7iVGqc0ZrrAIGtknk05nzYSvXpFcrZ+tMCXJ5uJTssb7mgaREUTBSjvp53uxUVR3h5o/UMlAeUw1cZArpvpY1mrrIQd0c000jsCw6LvuSIeUX/J5ecd1bQz+e+eFN7w5SKWjPj/XR1TbRvCq19bFz81PKH495rYAePZfp2hPXTZIlrgCpsdgiSwg1XaPTJR/+pUKZnUuqyqDbvZegCmEPJOYOyAcG/3Q33u9dzQOQd9sRHlDuzmqikJFEcapEIYKVA05Yp5LuHbG7YiO50Ko+P9WtJFQ9ip+6uacsuqXGZzKAJwWiH39ZalHXJnW29sUIstFbHicpMxWN20JdV36XUyNXSBbUPaXswIQ==";
        private string keyExp = "AQAB";

        public RsaCryptoService() { }

        /// <summary>
        /// Both values must be Base64, or FromXmlString throws later, when one of the methods runs.
        /// </summary>
        public RsaCryptoService(string keyMod, string keyExp)
        {
            this.keyExp = keyExp;
            this.keyMod = keyMod;
        }

        public string EncryptRequest(string request)
        {
            using (var oRsaCryptoServiceProvider = new RSACryptoServiceProvider())
            {
                // Keeps the imported key out of any CSP key container after disposal.
                oRsaCryptoServiceProvider.PersistKeyInCsp = false;
                oRsaCryptoServiceProvider.FromXmlString("<RSAKeyValue><Modulus>" + keyMod + "</Modulus><Exponent>" + keyExp + "</Exponent></RSAKeyValue>");
                byte[] bytes = Encoding.UTF8.GetBytes(request);
                // OAEP limits the plaintext to the key size in bytes minus 42, and longer requests
                // make Encrypt throw CryptographicException.
                byte[] inArray = oRsaCryptoServiceProvider.Encrypt(bytes, true);
                return System.Convert.ToBase64String(inArray);
            }
        }
        
        public bool VerifySignature(string data, string sign)
        {
            using (var oRsaCryptoServiceProvider = new RSACryptoServiceProvider())
            {
                oRsaCryptoServiceProvider.PersistKeyInCsp = false;
                oRsaCryptoServiceProvider.FromXmlString("<RSAKeyValue><Modulus>" + keyMod + "</Modulus><Exponent>" + keyExp + "</Exponent></RSAKeyValue>");
                // Malformed Base64 throws FormatException instead of returning false.
                byte[] dataBytes = System.Convert.FromBase64String(data);
                byte[] signBytes = System.Convert.FromBase64String(sign);
                // Checks a PKCS#1 v1.5 signature over the SHA-256 hash of the data, and a mismatch
                // returns false rather than throwing.
                return oRsaCryptoServiceProvider.VerifyData(dataBytes, SHA256.Create(), signBytes);
            }
        }
    }
}
