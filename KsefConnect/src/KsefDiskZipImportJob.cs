/*
 * Imports ZIP files from disk that are recorded in the KsefZipFiles table, for one firm and
 * subject type per run. RunAsync selects pending rows (IMPORTED = 0) that have a path and a name,
 * skips rows whose firm has no tax id, and passes each file in turn to ImportSingleZipAsync. That
 * method skips files that are missing, too new or still locked, streams the file to the import
 * service, and only then flags the row through MarkImportedAsync. Any row left unflagged stays
 * pending, so a later run selects it again.
 */
namespace KsefConnect;

using System.Threading;

using NLog;
using Microsoft.EntityFrameworkCore;

using FenvaLin.KsefModels;
using KsefConnect.Services;
using KsefConnect.Dto;

public sealed class KsefDiskZipImportJob
{
    private static readonly NLog.Logger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Files written less recently than this are skipped because they may still be being copied. A
    /// file last written 3 s ago is left for a later run.
    /// </summary>
    private static readonly TimeSpan MinFileAge = TimeSpan.FromSeconds(5);

    private readonly KsefDbContext _db;
    private readonly IKsefImportService _importService;

    public KsefDiskZipImportJob(KsefDbContext db, IKsefImportService importService)
    {
        _db = db;
        _importService = importService;
    }

    public async Task RunAsync(int firmNumber, int subjectType, CancellationToken ct)
    {
        _logger.Info("Import RunAsync START.");
        _logger.Info("Firm number={0}", firmNumber);

        // Counts every pending row, including those with no path or name, so it can be higher than
        // the candidate count below. It is used only for logging.
        int pendingTotal = await _db.KsefZipFiles
            .CountAsync(x => x.IMPORTED == 0 && x.FIRM_NUMBER == firmNumber && x.SUBJECT_TYPE == subjectType, ct);

        _logger.Info("Import pending rows in DB (IMPORTED=0): {0}", pendingTotal);

        // Read with AsNoTracking because these rows are only read here, and MarkImportedAsync
        // loads the entity again to update it. Nip comes from the related firm row and may be
        // null.
        var candidates = await _db.KsefZipFiles
            .AsNoTracking()
            .Where(x => x.IMPORTED == 0
                     && x.FILE_PATH != null
                     && x.FILE_NAME != null
                     && x.FIRM_NUMBER == firmNumber
                     && x.SUBJECT_TYPE == subjectType)
            .Select(x => new
            {
                RecId = x.ID,
                FirmNumber = x.FIRM_NUMBER,
                Nip = x.ZalviRiaFirms.TAXID,
                Folder = x.FILE_PATH!,
                FileName = x.FILE_NAME!
            })
            .ToListAsync(ct);

        _logger.Info("Import candidates loaded: {0}", candidates.Count);
        _logger.Info("Import candidates sample: {0}",
            string.Join(" | ", candidates.Take(10).Select(r => $"ID={r.RecId},Firm={r.FirmNumber},File={Path.Combine(r.Folder, r.FileName)}")));

        // Files are processed one after another. A failing file is logged inside
        // ImportSingleZipAsync and does not stop the loop, but cancellation does.
        foreach (var row in candidates)
        {
            ct.ThrowIfCancellationRequested();

            if (string.IsNullOrWhiteSpace(row.Nip))
            {
                _logger.Warn("Skip RecId={0}: NIP is NULL/empty.", row.RecId);
                continue;
            }

            var fullPath = Path.Combine(row.Folder, row.FileName);

            await ImportSingleZipAsync(row.RecId, row.FirmNumber, row.Nip, fullPath, ct);
        }

        _logger.Info("Import RunAsync DONE.");
    }

    private async Task ImportSingleZipAsync(
        int recId,
        int firmNumber,
        string firmNip,
        string fullPath,
        CancellationToken ct)
    {
        _logger.Info("ImportSingleZipAsync start: RecId={0}, Firm={1}, File={2}", recId, firmNumber, fullPath);

        if (!File.Exists(fullPath))
        {
            _logger.Warn("ZIP not found: RecId={0}, File={1}", recId, fullPath);
            return;
        }

        var fi = new FileInfo(fullPath);
        // Age is measured against the file's last write time in UTC.
        var age = DateTime.UtcNow - fi.LastWriteTimeUtc;

        if (age < MinFileAge)
        {
            _logger.Info("Skip fresh zip (<{0}s): RecId={1}, AgeSec={2}, File={3}",
                (int)MinFileAge.TotalSeconds, recId, (int)age.TotalSeconds, fullPath);
            return;
        }

        if (!await WaitUntilFileReadableAsync(fullPath, ct))
        {
            _logger.Warn("ZIP not readable yet (timeout): RecId={0}, File={1}", recId, fullPath);
            return;
        }

        _logger.Info("Import ZIP start: RecId={0}, Firm={1}, Size={2}", recId, firmNumber, fi.Length);

        // Exceptions other than cancellation are logged and swallowed, so the row stays pending.
        // This includes an exception from MarkImportedAsync after a successful import.
        try
        {
            await using var fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read, 64 * 1024, useAsync: true);

            KsefImportResult result = await _importService.ImportZipAsync(fs, firmNumber, firmNip, ct);

            // Runs only after ImportZipAsync returns, so a file whose import throws is never
            // flagged.
            await MarkImportedAsync(recId, ct);

            _logger.Info(
                "Import ZIP OK: RecId={0}, Firm={1}, Imported={2}, Skipped={3}, File={4}",
                recId, firmNumber, result.ImportedCount, result.SkippedCount, Path.GetFileName(fullPath));
        }
        catch (OperationCanceledException)
        {
            _logger.Warn("Import canceled.");
            throw;
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Import ZIP ERROR: RecId={0}, Firm={1}, File={2}", recId, firmNumber, fullPath);
        }
    }

    /// <summary>
    /// Tries up to 10 times, 500 ms apart, to open the file for reading with read sharing, and
    /// treats IOException or UnauthorizedAccessException as still locked. Returns true on the first
    /// successful open and false after about 5 seconds of failures. Cancellation thrown here
    /// happens outside ImportSingleZipAsync's try block, so it propagates to RunAsync.
    /// </summary>
    private async Task<bool> WaitUntilFileReadableAsync(string path, CancellationToken ct)
    {
        for (int i = 0; i < 10; i++)
        {
            ct.ThrowIfCancellationRequested();

            try
            {
                using var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                return true;
            }
            catch (IOException)
            {
                await Task.Delay(500, ct);
            }
            catch (UnauthorizedAccessException)
            {
                await Task.Delay(500, ct);
            }
        }

        return false;
    }

    private async Task MarkImportedAsync(int recId, CancellationToken ct)
    {
        _logger.Info("MarkImportedAsync start: RecId={0}", recId);

        // If the row no longer exists, this only logs a warning, and the ZIP has already been
        // imported.
        var entity = await _db.KsefZipFiles.FirstOrDefaultAsync(x => x.ID == recId, ct);
        if (entity == null)
        {
            _logger.Warn("MarkImportedAsync: entity not found. RecId={0}", recId);
            return;
        }

        entity.IMPORTED = 1;
        // Local time, not UTC.
        entity.IMPORT_DATE = DateTime.Now;

        int written = await _db.SaveChangesAsync(ct);

        _logger.Info("MarkImportedAsync done: RecId={0}, SaveChanges written={1}", recId, written);
    }
}
