// Stand-in for the crypto, signature and request-building services of the official KSeF client
// library (not served). The crypto service fetches the server's public certificate at warm-up,
// sends a fresh AES-256 key RSA-OAEP encrypted under it, and decrypts export parts with AES-256-CBC;
// SignatureService makes an enveloped XML signature.
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Linq;
using KSeF.Client.Core.Models.Authorization;
using KSeF.Client.Core.Models.Sessions;

namespace KSeF.Client.Core.Interfaces.Services
{
    public interface ICryptographyService
    {
        /// <summary>The server's certificate for token and key encryption; null before warm-up.</summary>
        X509Certificate2? KsefTokenCertificate { get; }
        Task WarmupAsync(CancellationToken cancellationToken);
        EncryptionData GetEncryptionData();
        byte[] DecryptBytesWithAES256(byte[] content, byte[] key, byte[] iv);
    }
}

namespace KSeF.Client.Api.Services
{
    using KSeF.Client.Core.Interfaces.Services;

    public enum CryptographyServiceWarmupMode
    {
        /// <summary>The certificate is fetched in the background; WarmupAsync waits for it.</summary>
        NonBlocking
    }

    /// <summary>Answer of the server's public-key-certificates endpoint.</summary>
    public sealed class PublicKeyCertificate
    {
        public string Certificate { get; set; } = "";
    }

    internal sealed class CryptographyService : ICryptographyService
    {
        private readonly HttpClient _http;
        private Task? _warmup;

        public CryptographyService(HttpClient http, CryptographyServiceWarmupMode mode)
        {
            _http = http;
            if (mode == CryptographyServiceWarmupMode.NonBlocking)
                _warmup = LoadCertificateAsync();
        }

        public X509Certificate2? KsefTokenCertificate { get; private set; }

        public async Task WarmupAsync(CancellationToken cancellationToken)
        {
            try
            {
                await (_warmup ??= LoadCertificateAsync()).WaitAsync(cancellationToken).ConfigureAwait(false);
            }
            catch when (!cancellationToken.IsCancellationRequested)
            {
                // A failed background fetch (server not yet up) is tried once more, and its error
                // is the caller's.
                _warmup = LoadCertificateAsync();
                await _warmup.ConfigureAwait(false);
            }
        }

        private async Task LoadCertificateAsync()
        {
            // Reads one certificate object and uses it for both token and symmetric-key
            // encryption; the real service picks certificates by usage from the list the server
            // returns.
            var answer = await _http.GetFromJsonAsync<PublicKeyCertificate>("api/v2/security/public-key-certificates").ConfigureAwait(false);
            KsefTokenCertificate = X509CertificateLoader.LoadCertificate(Convert.FromBase64String(answer!.Certificate));
        }

        public EncryptionData GetEncryptionData()
        {
            var certificate = KsefTokenCertificate ?? throw new InvalidOperationException("WarmupAsync has not loaded the KSeF certificate.");
            var key = RandomNumberGenerator.GetBytes(32);
            var iv = RandomNumberGenerator.GetBytes(16);
            using var rsa = certificate.GetRSAPublicKey()!;
            return new EncryptionData
            {
                CipherKey = key,
                CipherIv = iv,
                EncryptionInfo = new EncryptionInfo
                {
                    EncryptedSymmetricKey = Convert.ToBase64String(rsa.Encrypt(key, RSAEncryptionPadding.OaepSHA256)),
                    InitializationVector = Convert.ToBase64String(iv)
                }
            };
        }

        public byte[] DecryptBytesWithAES256(byte[] content, byte[] key, byte[] iv)
        {
            using var aes = Aes.Create();
            aes.Key = key;
            return aes.DecryptCbc(content, iv, PaddingMode.PKCS7);
        }
    }

    public static class SignatureService
    {
        /// <summary>Returns the XML with an enveloped signature by the certificate's RSA key, the certificate in KeyInfo.</summary>
        public static string Sign(string xml, X509Certificate2 certificate)
        {
            var document = new XmlDocument { PreserveWhitespace = true };
            document.LoadXml(xml);
            using var key = certificate.GetRSAPrivateKey() ?? throw new NotSupportedException("Only RSA certificates can sign here.");
            var signedXml = new SignedXml(document) { SigningKey = key };
            // This makes a plain XML-DSig signature with no XAdES qualifying properties such as
            // signing time or certificate digest. The real service builds a XAdES signature and
            // can also sign with ECDSA keys.
            signedXml.SignedInfo!.SignatureMethod = SignedXml.XmlDsigRSASHA256Url;
            var reference = new Reference("") { DigestMethod = SignedXml.XmlDsigSHA256Url };
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            signedXml.AddReference(reference);
            signedXml.KeyInfo = new KeyInfo();
            signedXml.KeyInfo.AddClause(new KeyInfoX509Data(certificate));
            signedXml.ComputeSignature();
            document.DocumentElement!.AppendChild(document.ImportNode(signedXml.GetXml(), true));
            return document.OuterXml;
        }
    }
}

namespace KSeF.Client.Api.Builders.Auth
{
    public sealed class AuthTokenRequestBuilder
    {
        private readonly AuthenticationTokenRequest _request = new();

        public static AuthTokenRequestBuilder Create() => new();

        public AuthTokenRequestBuilder WithChallenge(string challenge)
        {
            _request.Challenge = challenge;
            return this;
        }

        public AuthTokenRequestBuilder WithContext(AuthenticationTokenContextIdentifierType type, string value)
        {
            _request.ContextIdentifier = new AuthenticationTokenContextIdentifier { Type = type, Value = value };
            return this;
        }

        public AuthTokenRequestBuilder WithIdentifierType(AuthenticationTokenSubjectIdentifierTypeEnum type)
        {
            _request.SubjectIdentifierType = type;
            return this;
        }

        public AuthenticationTokenRequest Build() => _request;
    }

    public static class AuthenticationTokenRequestSerializer
    {
        public static readonly XNamespace Ns = "http://ksef.mf.gov.pl/auth/token/2.0";

        public static string SerializeToXmlString(AuthenticationTokenRequest request)
            => new XElement(Ns + "AuthTokenRequest",
                new XElement(Ns + "Challenge", request.Challenge),
                new XElement(Ns + "ContextIdentifier",
                    new XElement(Ns + request.ContextIdentifier.Type.ToString(), request.ContextIdentifier.Value)),
                new XElement(Ns + "SubjectIdentifierType", request.SubjectIdentifierType.ToString())).ToString(SaveOptions.DisableFormatting);
    }
}

namespace KSeF.Client.DI
{
    using KSeF.Client.Api;
    using KSeF.Client.Api.Services;
    using KSeF.Client.Core.Interfaces.Clients;
    using KSeF.Client.Core.Interfaces.Services;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Options;

    public sealed class KSeFClientOptions
    {
        public string BaseUrl { get; set; } = "";
    }

    public static class ServiceCollectionExtensions
    {
        /// <summary>The environment variable that points every environment's client at another server.</summary>
        public const string BaseUrlVariable = "KSEF_BASE_URL";

        public static IServiceCollection AddKSeFClient(this IServiceCollection services, Action<KSeFClientOptions> configure)
        {
            services.Configure<KSeFClientOptions>(o =>
            {
                configure(o);
                o.BaseUrl = Environment.GetEnvironmentVariable(BaseUrlVariable) is { Length: > 0 } url ? url : o.BaseUrl;
            });
            services.AddHttpClient<IKSeFClient, KSeFClient>(ConfigureBaseAddress);
            services.AddTransient<IAuthorizationClient>(sp => sp.GetRequiredService<IKSeFClient>());
            return services;
        }

        public static IServiceCollection AddCryptographyClient(this IServiceCollection services, CryptographyServiceWarmupMode mode)
        {
            services.AddHttpClient(nameof(CryptographyService), ConfigureBaseAddress);
            services.AddSingleton<ICryptographyService>(sp => new CryptographyService(
                sp.GetRequiredService<IHttpClientFactory>().CreateClient(nameof(CryptographyService)), mode));
            return services;
        }

        private static void ConfigureBaseAddress(IServiceProvider sp, HttpClient http)
            => http.BaseAddress = new Uri(sp.GetRequiredService<IOptions<KSeFClientOptions>>().Value.BaseUrl.TrimEnd('/') + "/");
    }
}
