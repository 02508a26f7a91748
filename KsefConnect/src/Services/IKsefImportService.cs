using KsefConnect.Dto;

namespace KsefConnect.Services;

public interface IKsefImportService
{
    /// <summary>
    /// Imports every invoice XML of a KSeF ZIP for the firm; a failing invoice throws, so the ZIP
    /// stays pending.
    /// </summary>
    Task<KsefImportResult> ImportZipAsync(Stream zipStream, int firmNumber, string firmNip, CancellationToken ct);
}
