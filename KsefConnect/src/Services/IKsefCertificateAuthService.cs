using KsefConnect.Dto;

namespace KsefConnect.Services;

public interface IKsefCertificateAuthService
{
    /// <summary>
    /// Signs in to the NIP context with a PEM certificate and its key.
    /// </summary>
    Task<KsefAccessTokenResult> LoginByCertificateAsync(
        string nip,
        byte[] certCrt,
        byte[] certKey,
        string certPasswordPlain,
        CancellationToken ct);
}
