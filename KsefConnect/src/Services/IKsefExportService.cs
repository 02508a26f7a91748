using KSeF.Client.Core.Models.Invoices;

namespace KsefConnect.Services;

public interface IKsefExportService
{
    /// <summary>
    /// Exports the invoices of [from, to) into decrypted ZIP files in outputDirectory and returns
    /// their paths.
    /// </summary>
    Task<IReadOnlyList<string>> ExportInvoicesAsync(
        DateTime from,
        DateTime to,
        InvoiceSubjectType subjectType,
        string accessToken,
        string outputDirectory,
        CancellationToken ct = default);
}
