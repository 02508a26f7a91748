/*
 * Obtains a KSeF access token by token login. It fetches a challenge, encrypts the stored token
 * against that challenge's timestamp with the token-encryption certificate, and submits it with
 * the NIP as context. It then polls the authentication status once a second and finally redeems
 * the temporary authentication token for an access and refresh token pair. The certificate comes
 * from the shared ICryptographyService, so that service must already be warmed up when
 * GetAccessTokenAsync runs.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using KsefConnect.Dto;
using KSeF.Client.Core.Interfaces.Clients;
using KSeF.Client.Core.Interfaces.Services;
using KSeF.Client.Core.Models;
using KSeF.Client.Core.Models.Authorization;


namespace KsefConnect.Services
{
    public sealed class KsefAuthService : IKsefAuthService
    {
        private readonly IKSeFClient _ksefClient;
        private readonly ICryptographyService _crypto;

        private readonly string _nip;
        /// <summary>
        /// Plain KSeF token; it is encrypted anew on every call because the ciphertext is built
        /// from that call's challenge timestamp.
        /// </summary>
        private readonly string _ksefToken;

        public KsefAuthService(
            IKSeFClient ksefClient,
            string nip,
            string ksefToken,
            ICryptographyService crypto)
        {
            _ksefClient = ksefClient ?? throw new ArgumentNullException(nameof(ksefClient));
            _nip = nip ?? throw new ArgumentNullException(nameof(nip));
            _ksefToken = ksefToken ?? throw new ArgumentNullException(nameof(ksefToken));
            // Only null is rejected; empty or whitespace strings for nip or ksefToken pass through
            // unchecked.
            _crypto = crypto ?? throw new ArgumentNullException(nameof(crypto));
        }

        public async Task<TokenResult> GetAccessTokenAsync(CancellationToken cancellationToken = default)
        {
            // 1) Challenge + timestamp (użyjemy timestamp do kodowania tokenu)
            var challenge = await _ksefClient.GetAuthChallengeAsync(cancellationToken);

            // 2) Zaszyfruj token KSeF dla tego challenge
            var encryptedToken = KsefTokenCrypto.BuildEncryptedToken(
                publicCertBase64: GetKsefTokenEncryptionCertificateBase64(),
                ksefToken: _ksefToken,
                challengeTimestamp: challenge.Timestamp);

            var authRequest = new AuthenticationKsefTokenRequest
            {
                Challenge = challenge.Challenge,
                ContextIdentifier = new AuthenticationTokenContextIdentifier
                {
                    Type = AuthenticationTokenContextIdentifierType.Nip,
                    Value = _nip
                },
                EncryptedToken = encryptedToken
            };

            // Both ReferenceNumber and AuthenticationToken from this response are needed below:
            // together they address each status query, and the same token is later redeemed for
            // the token pair.
            var authResponse = await _ksefClient.SubmitKsefTokenAuthRequestAsync(authRequest, cancellationToken);
            var referenceNumber = authResponse.ReferenceNumber;

            AuthStatus status;
            // There is no time limit here: the loop ends only on code 200, on a code of 400 or
            // more, or on cancellation, and any other code (for example 100) waits one second and
            // asks again.
            while (true)
            {
                cancellationToken.ThrowIfCancellationRequested();

                status = await _ksefClient.GetAuthStatusAsync(
                    referenceNumber,
                    authResponse.AuthenticationToken.Token,
                    cancellationToken);

                Console.WriteLine($"[AUTH] status: {status.Status.Code} - {status.Status.Description}");

                if (status.Status.Code == 200)
                    break;

                if (status.Status.Code >= 400)
                    throw new InvalidOperationException($"Uwierzytelnienie nie powiodło się: {status.Status.Code} - {status.Status.Description}");

                await Task.Delay(TimeSpan.FromSeconds(1), cancellationToken);
            }

            // Runs only after status 200; here the temporary authentication token is exchanged for
            // the final access and refresh tokens.
            var tokenResponse = await _ksefClient.GetAccessTokenAsync(authResponse.AuthenticationToken.Token, cancellationToken);

            // ⚠️ ZWRACAMY RAZEM ACCESS I REFRESH, żeby nikt nie dostał null refresh
            return new TokenResult(
                tokenResponse.AccessToken.Token,
                tokenResponse.AccessToken.ValidUntil,
                tokenResponse.RefreshToken.Token,
                tokenResponse.RefreshToken.ValidUntil
            );
        }

        /// <summary>
        /// Exports only the public certificate, since X509ContentType.Cert carries no private key,
        /// as Base64, the form BuildEncryptedToken takes; a null certificate throws instead of
        /// passing null on.
        /// </summary>
        private string GetKsefTokenEncryptionCertificateBase64()
        {
            var cert = _crypto.KsefTokenCertificate
                       ?? throw new InvalidOperationException("Brak KsefTokenCertificate w ICryptographyService");

            return Convert.ToBase64String(cert.Export(X509ContentType.Cert));
        }
    }
}
