/*
 * Logs a firm into KSeF with its stored token. It decrypts the token, picks the client and
 * cryptography service for the firm's KSEF_ENV, warms up the latter and hands the
 * challenge-and-poll login to a new KsefAuthService. It returns only the access token and its
 * expiry.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using FenvaLin.Interfaces;
using FenvaLin.KsefModels;

using KsefConnect.Dto;

namespace KsefConnect.Services
{
    public sealed class KsefTokenAuthService : IKsefTokenAuthService
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly KsefEnvProvider _envProvider;
        private readonly ITokenCryptoService _tokenCrypto;

        public KsefTokenAuthService(KsefEnvProvider envProvider, ITokenCryptoService tokenCrypto)
        {
            _envProvider = envProvider;
            _tokenCrypto = tokenCrypto;
        }

        public async Task<KsefAccessTokenResult> LoginByTokenAsync(ZALVIRIA_FIRMS firm, CancellationToken ct)
        {
            if (firm == null) throw new ArgumentNullException(nameof(firm));

            // TOKEN is held encrypted, while TAXID supplies the NIP used as the login context
            // below.
            string decryptedToken = _tokenCrypto.Decrypt(firm.TOKEN);

            var ksefClient = _envProvider.GetClient(firm.KSEF_ENV);
            var cryptoClient = _envProvider.GetCrypto(firm.KSEF_ENV);

            // Warmup has to finish before KsefAuthService reads KsefTokenCertificate.
            await cryptoClient.WarmupAsync(ct).ConfigureAwait(false);

            // A new KsefAuthService is built on every call, so no token state carries over between
            // logins.
            var auth = new KsefAuthService(ksefClient, firm.TAXID, decryptedToken, cryptoClient);
            var tok = await auth.GetAccessTokenAsync(ct).ConfigureAwait(false);

            if (string.IsNullOrWhiteSpace(tok.AccessToken))
                throw new InvalidOperationException("Nie uzyskano access token (token login).");

            // The refresh token in tok is not passed on.
            return new KsefAccessTokenResult(tok.AccessToken, tok.AtValidUntilUtc);
        }
    }
}
