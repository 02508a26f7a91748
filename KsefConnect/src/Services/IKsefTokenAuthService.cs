/*
 * Declares asynchronous token-based login for one firm, returning a KsefAccessTokenResult and
 * honouring cancellation.
 */
using KsefConnect.Dto;
using FenvaLin.KsefModels;

namespace KsefConnect.Services;

public interface IKsefTokenAuthService
{
    Task<KsefAccessTokenResult> LoginByTokenAsync(
        ZALVIRIA_FIRMS firm,
        CancellationToken ct);
}
