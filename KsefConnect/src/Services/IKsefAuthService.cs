using KsefConnect.Dto;

namespace KsefConnect.Services;

public interface IKsefAuthService
{
    /// <summary>
    /// Signs in with the KSeF token and returns the access and refresh tokens.
    /// </summary>
    Task<TokenResult> GetAccessTokenAsync(CancellationToken cancellationToken = default);
}
