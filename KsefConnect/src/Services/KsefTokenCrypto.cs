using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace KsefConnect.Services;

public static class KsefTokenCrypto
{
    /// <summary>
    /// KSeF token encryption: the UTF-8 text "token|timestamp" (Unix milliseconds of the challenge)
    /// encrypted with RSA-OAEP SHA-256 under the certificate's public key, as Base64.
    /// </summary>
    public static string BuildEncryptedToken(string publicCertBase64, string ksefToken, DateTimeOffset challengeTimestamp)
    {
        using var cert = X509CertificateLoader.LoadCertificate(Convert.FromBase64String(publicCertBase64));
        using var rsa = cert.GetRSAPublicKey()
                        ?? throw new InvalidOperationException("Certyfikat KSeF nie ma klucza RSA.");

        var plain = Encoding.UTF8.GetBytes($"{ksefToken}|{challengeTimestamp.ToUnixTimeMilliseconds()}");
        return Convert.ToBase64String(rsa.Encrypt(plain, RSAEncryptionPadding.OaepSHA256));
    }
}
