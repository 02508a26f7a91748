/*
 * Declares an asynchronous access-token lookup per firm and user; callers must handle a null
 * result.
 */
using FenvaLin.KsefModels;

namespace KsefJobRunner.Services
{
    public interface IKsefAccessTokenProvider
    {
        Task<string?> GetOrRefreshAsync(
            ZALVIRIA_FIRMS firm,
            int userId,
            CancellationToken ct);
    }
}
