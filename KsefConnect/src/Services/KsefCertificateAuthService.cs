/*
 * Logs in to KSeF with a certificate supplied as PEM bytes and returns only the access token with
 * its expiry. LoginByCertificateAsync validates its inputs and fetches a challenge. It builds an
 * authentication request for the NIP context with the certificate subject as identifier,
 * serializes it to XML, and signs it with XAdES using a certificate assembled by
 * LoadCertificateFromCrtKeyBytes. It then submits the signed XML, polls the status for up to two
 * minutes and redeems the authentication token. The loader turns the PEM pair into an
 * X509Certificate2 with a private key, first with an in-memory key and, failing that, in the
 * machine key store.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using KSeF.Client.Api.Builders.Auth;
using KSeF.Client.Api.Services;
using KSeF.Client.Core.Interfaces.Clients;
using KSeF.Client.Core.Models;
using KSeF.Client.Core.Models.Authorization;

using KsefConnect.Dto;

namespace KsefConnect.Services
{
    public sealed class KsefCertificateAuthService : IKsefCertificateAuthService
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly IAuthorizationClient _ksefAuthClient;

        /// <summary>
        /// The client is stored without a null check, so a null argument fails only at the first
        /// call in LoginByCertificateAsync.
        /// </summary>
        public KsefCertificateAuthService(IAuthorizationClient ksefAuthClient)
        {
            _ksefAuthClient = ksefAuthClient;
        }

        public async Task<KsefAccessTokenResult> LoginByCertificateAsync(
            string nip,
            byte[] certCrt,
            byte[] certKey,
            string certPasswordPlain,
            CancellationToken ct)
        {
            if (string.IsNullOrWhiteSpace(nip))
                throw new ArgumentException("nip is required", nameof(nip));

            if (certCrt == null || certCrt.Length == 0)
                throw new ArgumentException("certCrt empty", nameof(certCrt));

            if (certKey == null || certKey.Length == 0)
                throw new ArgumentException("certKey empty", nameof(certKey));

            // The password is required even when the key turns out to be unencrypted, in which
            // case it is simply not used.
            if (string.IsNullOrWhiteSpace(certPasswordPlain))
                throw new ArgumentException("certPasswordPlain empty", nameof(certPasswordPlain));

            _logger.Info("[CERT] Challenge...");
            var challenge = await _ksefAuthClient
                .GetAuthChallengeAsync(ct)
                .ConfigureAwait(false);

            _logger.Info("[CERT] Build AuthTokenRequest...");
            // The challenge fetched just above goes into the request, so every login needs a fresh
            // challenge before it can be signed.
            var authRequestObj = AuthTokenRequestBuilder.Create()
                .WithChallenge(challenge.Challenge)
                .WithContext(AuthenticationTokenContextIdentifierType.Nip, nip)
                .WithIdentifierType(AuthenticationTokenSubjectIdentifierTypeEnum.CertificateSubject)
                .Build();

            _logger.Info("[CERT] Serialize unsigned XML...");
            var unsignedXml = AuthenticationTokenRequestSerializer.SerializeToXmlString(authRequestObj);

            _logger.Info("[CERT] Load X509 from bytes...");
            X509Certificate2 authCertificate = LoadCertificateFromCrtKeyBytes(
                certCrt,
                certKey,
                certPasswordPlain);

            _logger.Info("[CERT] Sign XML (XAdES)...");
            // Signing needs the private key, which is why the loader checks HasPrivateKey after
            // every import step.
            var signedXml = SignatureService.Sign(unsignedXml, authCertificate);

            _logger.Info("[CERT] Submit signed XML...");
            var submission = await _ksefAuthClient
                .SubmitXadesAuthRequestAsync(signedXml, false, ct)
                .ConfigureAwait(false);

            _logger.Info("[CERT] Poll status...");
            // The deadline is checked only after each one-second wait, so a poll can start just
            // before two minutes and the loop can slightly overrun; with a steady code 100 it
            // makes roughly 120 polls.
            var start = DateTime.UtcNow;
            var timeout = TimeSpan.FromMinutes(2);

            AuthStatus status;
            do
            {
                ct.ThrowIfCancellationRequested();

                status = await _ksefAuthClient
                    .GetAuthStatusAsync(submission.ReferenceNumber, submission.AuthenticationToken.Token, ct)
                    .ConfigureAwait(false);

                if (status.Status.Code == 200)
                    break;

                // Only 100 counts as in progress here, unlike KsefAuthService, which keeps polling
                // on any code below 400; any other code fails at once.
                if (status.Status.Code != 100)
                    throw new InvalidOperationException($"Auth status failed: {status.Status.Code} {status.Status.Description}");

                await Task.Delay(TimeSpan.FromSeconds(1), ct).ConfigureAwait(false);
            }
            while (DateTime.UtcNow - start < timeout);

            // A non-200 code can reach this line only when the loop left through the deadline,
            // because every other exit either breaks on 200 or throws.
            if (status.Status.Code != 200)
                throw new TimeoutException("Uwierzytelnienie certyfikatem przekroczyło timeout.");

            _logger.Info("[CERT] Get access token...");
            var tokenResp = await _ksefAuthClient
                .GetAccessTokenAsync(submission.AuthenticationToken.Token, ct)
                .ConfigureAwait(false);

            // A missing AccessToken object becomes an empty string, so a null token, a blank token
            // or a missing ValidUntil all end in the same exception.
            var at = tokenResp.AccessToken?.Token ?? "";
            var atUntil = tokenResp.AccessToken?.ValidUntil;

            if (string.IsNullOrWhiteSpace(at) || atUntil == null)
                throw new InvalidOperationException("KSeF nie zwrócił AccessToken/ValidUntil.");

            // SpecifyKind relabels the value as UTC without shifting it: for example, 12:00 with
            // kind Local stays 12:00 but now has kind Utc, so the returned time is taken as UTC as
            // it stands.
            var atUtc = DateTime.SpecifyKind(atUntil.Value, DateTimeKind.Utc);

            // Only the access token and its expiry are returned; the refresh token in tokenResp is
            // dropped.
            return new KsefAccessTokenResult(at, atUtc);
        }

        // ✅ byte[] -> X509Certificate2 (PEM -> PFX -> PKCS12)
        private static X509Certificate2 LoadCertificateFromCrtKeyBytes(
            byte[] crtBytes,
            byte[] keyBytes,
            string keyPassword)
        {
            if (crtBytes == null || crtBytes.Length == 0)
                throw new ArgumentException("Brak danych certyfikatu CRT (puste byte[]).", nameof(crtBytes));

            if (keyBytes == null || keyBytes.Length == 0)
                throw new ArgumentException("Brak danych klucza KEY (puste byte[]).", nameof(keyBytes));

            // Both inputs are decoded as UTF-8 text, so they must be PEM; DER or PFX bytes will
            // not parse on either branch below.
            string crtPem = Encoding.UTF8.GetString(crtBytes);
            string keyPem = Encoding.UTF8.GetString(keyBytes);

            // 1) PEM (Cert.pem / Key.pem)
            X509Certificate2 x509;

            // Rozpoznaj czy key jest zaszyfrowany (kilka formatów)
            bool isEncryptedKey =
                keyPem.Contains("ENCRYPTED PRIVATE KEY", StringComparison.OrdinalIgnoreCase) ||      // PKCS#8 encrypted
                keyPem.Contains("Proc-Type: 4,ENCRYPTED", StringComparison.OrdinalIgnoreCase);       // stare formaty

            // Detection relies on PEM markers only: "ENCRYPTED PRIVATE KEY" for PKCS#8 and the
            // "Proc-Type: 4,ENCRYPTED" header for legacy keys. Any other key is imported as
            // unencrypted.
            if (isEncryptedKey)
            {
                if (string.IsNullOrWhiteSpace(keyPassword))
                    throw new InvalidOperationException("Cert.key wygląda na zaszyfrowany – podaj hasło.");

                x509 = X509Certificate2.CreateFromEncryptedPem(crtPem, keyPem, keyPassword);
            }
            else
            {
                // The password is ignored on this branch.
                x509 = X509Certificate2.CreateFromPem(crtPem, keyPem);
            }

            if (!x509.HasPrivateKey)
                throw new InvalidOperationException("Po imporcie PEM certyfikat nie ma klucza prywatnego (HasPrivateKey=false).");

            // 2) Eksport do PFX i załadowanie jako PKCS12 (to zwykle “ożywia” key dla SDK)
            var pfxBytes = x509.Export(X509ContentType.Pfx);

            // The PFX export above has no password. Reloading those bytes gives a certificate
            // whose key comes from a PKCS#12 import rather than from the PEM import.
            try
            {
                // EphemeralKeySet keeps the private key in memory and writes nothing to a key
                // store.
                var ephemeralCertificate = X509CertificateLoader.LoadPkcs12(
                    pfxBytes,
                    password: null,
                    keyStorageFlags: X509KeyStorageFlags.EphemeralKeySet,
                    loaderLimits: Pkcs12LoaderLimits.Defaults);

                // This throw is inside the try, so a keyless result also falls through to the
                // persisted attempt below.
                if (!ephemeralCertificate.HasPrivateKey)
                    throw new InvalidOperationException("Ephemeral: cert nie ma private key po LoadPkcs12.");

                return ephemeralCertificate;
            }
            catch (Exception ephemeralError)
            {
                try
                {
                    // The fallback stores the key in the machine key store and keeps it there
                    // after the certificate object is disposed; this needs write access to that
                    // store.
                    var persistedCertificate = X509CertificateLoader.LoadPkcs12(
                        pfxBytes,
                        password: null,
                        keyStorageFlags:
                            X509KeyStorageFlags.MachineKeySet |
                            X509KeyStorageFlags.Exportable |
                            X509KeyStorageFlags.PersistKeySet,
                        loaderLimits: Pkcs12LoaderLimits.Defaults);

                    if (!persistedCertificate.HasPrivateKey)
                        throw new InvalidOperationException("Persisted: cert nie ma private key po LoadPkcs12.");

                    return persistedCertificate;
                }
                catch (Exception persistedError)
                {
                    // The persisted error becomes the inner exception; the in-memory error
                    // survives only as its type name and message in the text.
                    throw new CryptographicException(
                        "Nie udało się załadować certyfikatu PKCS#12 ani Ephemeral, ani MachineKeySet/PersistKeySet. " +
                        $"Ephemeral błąd: {ephemeralError.GetType().Name}: {ephemeralError.Message} | " +
                        $"Persisted błąd: {persistedError.GetType().Name}: {persistedError.Message}",
                        persistedError);
                }
            }
        }
    }
}
