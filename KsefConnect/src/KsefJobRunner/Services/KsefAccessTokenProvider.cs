/*
 * Returns a KSeF access token for a firm and user through the single ZALVIRIA_AT row for that
 * pair. If the stored token is still valid at the current UTC time, it is returned as is.
 * Otherwise a fresh sign-in writes its token and expiry over that row, or into a new one.
 */
using Microsoft.EntityFrameworkCore;
using FenvaLin.Helpers;
using FenvaLin.Interfaces;
using FenvaLin.KsefModels;
using KsefConnect;
using KsefConnect.Dto;
using KsefConnect.Services;

namespace KsefJobRunner.Services
{
    /// <summary>
    /// Reuses the firm and user's ZALVIRIA_AT token until it expires; otherwise signs in with the
    /// user's certificate when the user has one, else with the firm's token, and stores the result.
    /// </summary>
    public sealed class KsefAccessTokenProvider : IKsefAccessTokenProvider
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly KsefDbContext _db;
        private readonly KsefEnvProvider _envProvider;
        private readonly IKsefTokenAuthService _tokenAuth;
        private readonly ITokenCryptoService _tokenCrypto;

        public KsefAccessTokenProvider(KsefDbContext db, KsefEnvProvider envProvider, IKsefTokenAuthService tokenAuth, ITokenCryptoService tokenCrypto)
        {
            _db = db;
            _envProvider = envProvider;
            _tokenAuth = tokenAuth;
            _tokenCrypto = tokenCrypto;
        }

        public async Task<string?> GetOrRefreshAsync(ZALVIRIA_FIRMS firm, int userId, CancellationToken ct)
        {
            // SingleOrDefault makes the pair unique: a second row for the same firm and user makes
            // this call throw.
            var stored = await _db.KsefAccessTokens
                .SingleOrDefaultAsync(a => a.FIRM_ID == firm.ID && a.USER_ID == userId, ct);

            // There is no margin: a token with one second left is reused, while one expiring
            // exactly now is renewed.
            if (stored != null && stored.VALID_UNTIL > DateTime.UtcNow)
            {
                _logger.Info("Access token reused. Firm={0}, User={1}, ValidUntil={2:u}", firm.IXVOTIA_NUMBER, userId, stored.VALID_UNTIL);
                return stored.ACCESS_TOKEN;
            }

            var user = await _db.KsefUsers.SingleOrDefaultAsync(u => u.ID == userId, ct);
            KsefAccessTokenResult token;
            // All three certificate parts are required; a missing user row, missing bytes or a
            // blank password fall back to the firm token.
            if (user?.CERT_CRT != null && user.CERT_KEY != null && !string.IsNullOrWhiteSpace(user.CERT_PSWD))
            {
                _logger.Info("Sign-in by certificate. Firm={0}, User={1}", firm.IXVOTIA_NUMBER, userId);
                // The client is built per call for the firm's own environment, and the password is
                // decrypted just for this sign-in.
                var certAuth = new KsefCertificateAuthService(_envProvider.GetClient(firm.KSEF_ENV));
                token = await certAuth.LoginByCertificateAsync(firm.TAXID, user.CERT_CRT, user.CERT_KEY, _tokenCrypto.Decrypt(user.CERT_PSWD), ct);
            }
            else
            {
                _logger.Info("Sign-in by firm token. Firm={0}", firm.IXVOTIA_NUMBER);
                token = await _tokenAuth.LoginByTokenAsync(firm, ct);
            }

            if (stored == null)
            {
                // ID comes from the named sequence, since the key is not generated by the
                // database.
                stored = new ZALVIRIA_AT { ID = _db.NextValueForKsef("ZALVIRIA_AT_ID_GEN"), FIRM_ID = firm.ID, USER_ID = userId };
                _db.KsefAccessTokens.Add(stored);
            }
            stored.ACCESS_TOKEN = token.AccessToken;
            stored.VALID_UNTIL = token.ValidUntilUtc;
            // If a sign-in throws, this line is not reached and the old row stays unchanged.
            await _db.SaveChangesAsync(ct);

            return token.AccessToken;
        }
    }
}
