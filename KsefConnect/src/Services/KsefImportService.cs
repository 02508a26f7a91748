/*
 * Imports the invoice XML entries of a KSeF ZIP for one firm and counts them as imported or
 * skipped. Each .xml entry's name is parsed into invoice info. Its KsefNumber is then looked up
 * among the firm's buy and sell invoices. Only an unknown number has its entry stream passed to
 * the one KsefInvoiceImporter built for the call. Any exception ends the loop and reaches the
 * caller with no result.
 */
using System.IO.Compression;
using Microsoft.EntityFrameworkCore;
using FenvaLin.KsefModels;
using KsefConnect.Dto;
using KsefConnect.Mappers;
using PririDor.Application.Helpers;

namespace KsefConnect.Services;

/// <summary>
/// Names each .xml entry of a KSeF ZIP by KsefFileNameParser and imports it through
/// KsefInvoiceImporter; an invoice the firm already has (same KSEF_NUMBER) is skipped.
/// </summary>
public sealed class KsefImportService : IKsefImportService
{
    private readonly KsefDbContext _db;
    private readonly IKsefFileNameParser _fileNameParser;
    private readonly IKsefBuyInvoiceHeaderMapper _buyHeaderMapper;
    private readonly IKsefBuyInvoiceItemsMapper _buyItemsMapper;
    private readonly IKsefSellInvoiceHeaderMapper _sellHeaderMapper;
    private readonly IKsefSellInvoiceItemsMapper _sellItemsMapper;

    public KsefImportService(
        KsefDbContext db,
        IKsefFileNameParser fileNameParser,
        IKsefBuyInvoiceHeaderMapper buyHeaderMapper,
        IKsefBuyInvoiceItemsMapper buyItemsMapper,
        IKsefSellInvoiceHeaderMapper sellHeaderMapper,
        IKsefSellInvoiceItemsMapper sellItemsMapper)
    {
        _db = db;
        _fileNameParser = fileNameParser;
        _buyHeaderMapper = buyHeaderMapper;
        _buyItemsMapper = buyItemsMapper;
        _sellHeaderMapper = sellHeaderMapper;
        _sellItemsMapper = sellItemsMapper;
    }

    public async Task<KsefImportResult> ImportZipAsync(Stream zipStream, int firmNumber, string firmNip, CancellationToken ct)
    {
        // Built once per call because it holds the firm number and NIP, and every entry of this
        // ZIP shares it.
        var importer = new KsefInvoiceImporter(_db, _buyHeaderMapper, _buyItemsMapper, _sellHeaderMapper, _sellItemsMapper, firmNumber, firmNip);
        int imported = 0, skipped = 0;

        // Disposing the archive also disposes zipStream, since leaveOpen is not set.
        using var zip = new ZipArchive(zipStream, ZipArchiveMode.Read);
        // Name leaves out the folder path, so "parts/a.XML" passes as "a.XML"; folder entries and
        // other files are passed over and counted nowhere.
        foreach (var entry in zip.Entries.Where(e => e.Name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)))
        {
            ct.ThrowIfCancellationRequested();
            var info = _fileNameParser.Parse(entry.Name);

            if (await _db.KsefBuyInvoices.AnyAsync(x => x.FIRM_NUMBER == firmNumber && x.KSEF_NUMBER == info.KsefNumber, ct)
                || await _db.KsefSellInvoices.AnyAsync(x => x.FIRM_NUMBER == firmNumber && x.KSEF_NUMBER == info.KsefNumber, ct))
            {
                skipped++;
                continue;
            }

            await using var xml = entry.Open();
            await importer.ImportAsync(xml, info, ct);
            imported++;
        }

        // A ZIP with no .xml entries gives (0, 0).
        return new KsefImportResult(imported, skipped);
    }
}
