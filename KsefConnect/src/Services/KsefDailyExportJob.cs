/*
 * Exports KSeF invoice archives per firm and subject type into a dated folder and adds a
 * ZALVIRIA_ZIP_FILE row for each new archive found on disk. RunForYesterdayAsync loops over every
 * firm that has a tax id and token, calling ProcessFirmAsync once for subject 1 and once for
 * subject 2 with user id 0. RunRangeAsync goes through RunAsync, which loads one firm, requires a
 * user certificate or firm token, and processes a single subject type. ProcessFirmAsync gets an
 * access token, picks the export service for the firm's environment, exports, and hands the
 * returned paths to SaveZipFilesToDbAsync. That method only adds tracked rows to the shared
 * context, so nothing is written until the caller's single SaveChangesAsync.
 */
using KSeF.Client.Core.Interfaces.Clients;
using KSeF.Client.Core.Interfaces.Services;
using KSeF.Client.Core.Models.Authorization;
using KSeF.Client.Core.Models.Invoices;
using KsefJobRunner.Services;
using Microsoft.EntityFrameworkCore;
using NLog;
using FenvaLin.Helpers;
using FenvaLin.Interfaces;
using FenvaLin.KsefModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace KsefConnect.Services
{
    /// <summary>
    /// Exports KSeF invoice archives for a firm into FILE_PATH\firm number\run date and records
    /// each new archive in ZALVIRIA_ZIP_FILE, skipping archives already recorded for the same firm
    /// and subject type.
    /// </summary>
    public class KsefDailyExportJob
    {

        private static readonly NLog.Logger _logger = LogManager.GetCurrentClassLogger();


        /// <summary>
        /// Shared by every method; SaveZipFilesToDbAsync adds rows here and only
        /// RunForYesterdayAsync or RunAsync persists them, after all processing.
        /// </summary>
        private readonly KsefDbContext _ksefDb;

        

        private readonly ITokenCryptoService _tokenCrypto;
        private readonly IKSeFClient _ksefClient;
        private readonly IAuthorizationClient _ksefAuthClient;
        private readonly IKsefAccessTokenProvider _accessTokenProvider;
        private readonly KsefEnvProvider _envProvider;

        /// <summary>
        /// No export service is kept here; ProcessFirmAsync asks _envProvider for one per firm,
        /// based on the firm's KSEF_ENV.
        /// </summary>
        public KsefDailyExportJob(
            KsefDbContext ksefDb,
            IKsefExportService exportService,
            IKSeFClient ksefClient,
            IAuthorizationClient ksefAuthClient,
            ICryptographyService cryptoClient,
            ITokenCryptoService tokenCrypto,
            IKsefAccessTokenProvider accessTokenProvider,
            KsefEnvProvider envProvider)
        {
            _ksefDb = ksefDb;
            _tokenCrypto = tokenCrypto;
            _ksefClient = ksefClient;
            _ksefAuthClient = ksefAuthClient;
            _envProvider = envProvider;
            _accessTokenProvider = accessTokenProvider;
        }

        /// <summary>
        /// eksport z wczoraj
        /// </summary>
        /// <param name="ct"></param>
        /// <returns></returns>
        public async Task RunForYesterdayAsync(CancellationToken ct)
        {
            // ProcessFirmAsync turns the end into to.Date.AddDays(1), so the export actually runs
            // from yesterday 00:00 up to today 00:00.
            var from = DateTime.Today.AddDays(-1).Date;          // 31.12 00:00
            var to = from.AddDays(1).AddTicks(-1);               // 31.12 23:59:59.9999999

            // Only firms with both TAXID and TOKEN are taken, because this run passes user id 0
            // instead of a user with a certificate.
            var firms = await _ksefDb.KsefFirms
                .Where(f => !string.IsNullOrEmpty(f.TAXID) && !string.IsNullOrEmpty(f.TOKEN))
                .ToListAsync(ct);

            // Loaded once and shared by all firms; ProcessFirmAsync reads FILE_PATH from the first
            // row only.
            var settings = await _ksefDb.KsefSettings.ToListAsync(ct);

            // Each firm signs in with its own token (no user), for its sales and its purchases.
            foreach (var firm in firms)
            {
                // Cancellation is checked between firms; a firm already started is also cancelled
                // through ct inside the export.
                ct.ThrowIfCancellationRequested();
                // An exception from either call stops the whole loop, so the save below never runs
                // and rows added for earlier firms are dropped, although their ZIP files stay on
                // disk.
                await ProcessFirmAsync(firm, settings, from, to, 0, 1, ct);
                await ProcessFirmAsync(firm, settings, from, to, 0, 2, ct);
            }

            // One save for all firms and both subject types.
            await _ksefDb.SaveChangesAsync(ct);
        }

        public Task RunRangeAsync( int firmNumber,
         DateTime from,
         DateTime to,
         int userId,
         int subjectType,
         CancellationToken ct)
        {
            return RunAsync(firmNumber, from, to, userId, subjectType, ct);
        }

        /// <summary>
        /// eksport FV za zakres
        /// </summary>
        /// <param name="firmNumber"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        private async Task RunAsync(
          int firmNumber,
          DateTime from,
          DateTime to,
          int userId,
          int subjectType,
          CancellationToken ct)
        {
            _logger.Info(
                "Export RunAsync start. firmNumber={0}, from={1:yyyy-MM-dd}, to={2:yyyy-MM-dd}, userid={3}",
                firmNumber, from, to, userId);

            // diag: połączenie używane przez EF
            try
            {
                // Diagnostics only; any failure here is logged as a warning and the export
                // continues.
                var conn = _ksefDb.Database.GetDbConnection();
                _logger.Info("KSEF DB: Database={0}", conn.Database);
                _logger.Info("KSEF DB: DataSource={0}", conn.DataSource);
            }
            catch (Exception ex)
            {
                _logger.Warn(ex, "Cannot read DbConnection info.");
            }

            // 1) Firma
            var firm = await _ksefDb.KsefFirms
                .SingleOrDefaultAsync(f => f.IXVOTIA_NUMBER == firmNumber && !string.IsNullOrEmpty(f.TAXID), ct);

            // The query checks TAXID but not TOKEN; the token is checked below together with the
            // user certificate. SingleOrDefaultAsync throws if two firms share the number.
            if (firm == null)
            {
                _logger.Error("Firm not found or missing TAXID/TOKEN. firmNumber={0}", firmNumber);
                throw new InvalidOperationException($"Nie znaleziono firmy o numerze {firmNumber} albo brak TAXID/TOKEN.");
            }
            //    Użytkownik ma mieć CERT_CRT/CERT_KEY, a firma fallback na TOKEN.
            var hasUserCert = await _ksefDb.KsefUsers
                .Where(u => u.ID == userId)
                .Select(u => u.CERT_CRT != null && u.CERT_KEY != null && !string.IsNullOrWhiteSpace(u.CERT_PSWD))
                .SingleOrDefaultAsync(ct);

            // If no user row matches userId, hasUserCert is false (the bool default), so the firm
            // token must carry the login.
            var hasFirmToken = !string.IsNullOrWhiteSpace(firm.TOKEN);

            // At least one login method is required before any token request or export is
            // attempted.
            if (!hasUserCert && !hasFirmToken)
            {
                _logger.Error("Brak metody logowania: brak certyfikatu użytkownika ID={0} oraz brak TOKEN w firmie. Firm={1}", userId, firm.IXVOTIA_NUMBER);
                throw new InvalidOperationException("Brak metody logowania do KSeF: brak certyfikatu (user ID=2) oraz brak tokena firmy (ZALVIRIA_FIRMS.TOKEN).");
            }

            _logger.Info("Auth method available: cert={0}, token={1}", hasUserCert, hasFirmToken);
            _logger.Info("Firm loaded: ID={0}, IXVOTIA_NUMBER={1}, TAXID={2}, ENV={3}",
                            firm.ID, firm.IXVOTIA_NUMBER, firm.TAXID, firm.KSEF_ENV);

            // 2) Ustawienia
            var settings = await _ksefDb.KsefSettings.ToListAsync(ct);
            _logger.Info("Settings loaded: Count={0}", settings.Count);

            // userId is passed on to the token provider, so the chosen user decides which
            // credentials it uses.
            await ProcessFirmAsync(firm, settings, from, to, userId, subjectType, ct);

            // written is the number of rows EF inserted, i.e. the ZIP rows added by
            // SaveZipFilesToDbAsync.
            var written = await _ksefDb.SaveChangesAsync(ct);
            _logger.Info("Export SaveChangesAsync written={0}", written);

            _logger.Info("Export RunAsync done.");
        }

        private async Task ProcessFirmAsync(
     ZALVIRIA_FIRMS firm,
     List<ZALVIRIA_SETTINGS> settings,
     DateTime from,
     DateTime to,
     int userId,
     int subjectType,
     CancellationToken ct)
        {
            // 3) Access token przez wspólny provider
            var accessToken = await _accessTokenProvider.GetOrRefreshAsync(firm, userId, ct);


            // Uses the first settings row in the order the query returned it; the access token is
            // already fetched before this check can fail.
            var basePath = settings.FirstOrDefault()?.FILE_PATH;
            if (string.IsNullOrWhiteSpace(basePath))
            {
                _logger.Error("FILE_PATH missing in ZALVIRIA_SETTINGS.");
                throw new InvalidOperationException("Brak FILE_PATH w ZALVIRIA_SETTINGS.");
            }
            // wybór serwisu i adresów
            IKsefExportService exportService = _envProvider.GetExportService(firm.KSEF_ENV);

            // Katalog wyjściowy: FILE_PATH\firmNumber\yyyyMMdd
            var outputDir = Path.Combine(
                           basePath,
                           firm.IXVOTIA_NUMBER.ToString(),
                           DateTime.Now.ToString("yyyyMMdd"));
            // The folder uses the run's current day, not the invoice range: firm 12 gives
            // FILE_PATH\12\yyyyMMdd of today, so both daily calls for a firm write into the same
            // folder.
            _logger.Info("OutputDir={0}", outputDir);
            // Creates the whole path if missing and does nothing if it already exists.
            Directory.CreateDirectory(outputDir);

            // 4) Eksport + zapis ZIP do DB
            if (subjectType == 1)
            {
                _logger.Info("Export SELL start...");
                // The time of from is dropped and the end is the midnight after to: a range ending
                // on the 10th at any hour exports through the 11th 00:00.
                var sellPaths = await exportService.ExportInvoicesAsync(
                    from.Date,
                    to.Date.AddDays(1),
                    subjectType: InvoiceSubjectType.Subject1,
                    accessToken: accessToken,
                    outputDirectory: outputDir,
                    ct: ct);

                // A null result is treated as no files, and blank entries are dropped before
                // counting and logging.
                var sellZipList = (sellPaths ?? Array.Empty<string>())
                    .Where(p => !string.IsNullOrWhiteSpace(p))
                    .ToList();

                _logger.Info("Export SELL done. Files={0}. Sample={1}",
                    sellZipList.Count, string.Join(" | ", sellZipList.Take(5)));

                // The subject type value given here becomes SUBJECT_TYPE in the rows and scopes
                // the duplicate check.
                var sellZipRows = await SaveZipFilesToDbAsync(firm.ID, firm.IXVOTIA_NUMBER, sellZipList, subjectType: 1, outputDir, ct);
                _logger.Info("Zip rows added: sell={0}", sellZipRows);
            }

            // Values other than 1 or 2 export nothing, yet the method still logs completion
            // without error.
            if (subjectType == 2)
            {
                _logger.Info("Export BUY start...");
                var buyPaths = await exportService.ExportInvoicesAsync(
                    from.Date,
                    to.Date.AddDays(1),
                    subjectType: InvoiceSubjectType.Subject2,
                    accessToken: accessToken,
                    outputDirectory: outputDir,
                    ct: ct);

                var buyZipList = (buyPaths ?? Array.Empty<string>())
                    .Where(p => !string.IsNullOrWhiteSpace(p))
                    .ToList();

                _logger.Info("Export BUY done. Files={0}. Sample={1}",
                    buyZipList.Count, string.Join(" | ", buyZipList.Take(5)));

                var buyZipRows = await SaveZipFilesToDbAsync(firm.ID, firm.IXVOTIA_NUMBER, buyZipList, subjectType: 2, outputDir, ct);
                _logger.Info("Zip rows added: buy={0}", buyZipRows);
            }
            _logger.Info("ProcessFirmAsync done.");
        }
        private async Task<int> SaveZipFilesToDbAsync(
     int firmId,
     int ixvotiaNumber,
     IEnumerable<string> filePaths,
     int subjectType,
     string outputDir,
     CancellationToken ct)
        {

            // Cleaned again here, because the method takes any sequence and trims paths so keys
            // match what is stored.
            var paths = (filePaths ?? Array.Empty<string>())
                .Where(p => !string.IsNullOrWhiteSpace(p))
                .Select(p => p.Trim())
                .ToList();

            _logger.Info(
                "SaveZipFilesToDbAsync start. firmId={0}, ixvotia={1}, subject={2}, paths={3}",
                firmId, ixvotiaNumber, subjectType, paths.Count);

            // With nothing to record, the database query for existing rows is skipped.
            if (paths.Count == 0)
                return 0;

            // Only rows of this firm and subject type are loaded, so the same file recorded under
            // the other subject type is not treated as a duplicate.
            var existing = await _ksefDb.KsefZipFiles
                .Where(z => z.FIRM_ID == firmId && z.SUBJECT_TYPE == subjectType)
                .Select(x => new { x.FILE_PATH, x.FILE_NAME })
                .ToListAsync(ct);

            // Keys join stored directory and file name, case-insensitively: C:\out\12\a.zip
            // becomes "C:\out\12|a.zip", matching FILE_PATH and FILE_NAME as saved below.
            var existingKeys = new HashSet<string>(
                existing.Select(x => (x.FILE_PATH + "|" + x.FILE_NAME)),
                StringComparer.OrdinalIgnoreCase);

            var added = 0;

            foreach (var p in paths)
            {
                ct.ThrowIfCancellationRequested();

                // Relative paths from the export service are resolved against the output folder.
                var full = Path.IsPathRooted(p) ? p : Path.Combine(outputDir, p);
                // Missing files are skipped and not counted, so the returned count can be lower
                // than the number of paths.
                if (!File.Exists(full))
                {
                    _logger.Warn("ZIP file missing: {0}", full);
                    continue;
                }

                var dir = Path.GetDirectoryName(full) ?? string.Empty;
                var file = Path.GetFileName(full);
                var key = dir + "|" + file;

                // Matches rows already in the database and rows added earlier in this same call.
                if (existingKeys.Contains(key))
                {
                    _logger.Info("Skip duplicate ZIP: {0}", key);
                    continue;
                }

                var fi = new FileInfo(full);

                int nextId;
                try
                {
                    // Each row takes its ID from the ZALVIRIA_ZIP_FILE_ID_GEN generator. The
                    // failure is logged and rethrown, so the caller's SaveChangesAsync never runs
                    // and none of the rows added so far are written.
                    nextId = _ksefDb.NextValueForKsef("ZALVIRIA_ZIP_FILE_ID_GEN");
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "NextValueForKsef failed.");
                    throw;
                }

                // FILE_SIZE is capped at int.MaxValue, so a file larger than about 2 GiB is stored
                // as that cap. EXPORT_DATE is the run day, and IMPORTED starts at 0 with no
                // IMPORT_DATE.
                var row = new ZALVIRIA_ZIP_FILE
                {
                    ID = nextId,
                    FIRM_ID = firmId,
                    FIRM_NUMBER = ixvotiaNumber,
                    FILE_PATH = dir,
                    FILE_NAME = file,
                    FILE_SIZE = (int)Math.Min(int.MaxValue, fi.Length),
                    SUBJECT_TYPE = subjectType,
                    EXPORT_DATE = DateTime.Today,
                    CREATE_DATE = DateTime.Now,
                    IMPORTED = 0,
                    IMPORT_DATE = null
                };

                // Only tracks the row; it is inserted when the caller saves.
                _ksefDb.KsefZipFiles.Add(row);
                // Registering the key stops the same path from being added twice if the export
                // returned it more than once.
                existingKeys.Add(key);
                added++;
                _logger.Info(
            "Added ZIP row: ID={0}, File={1}\\{2}, Size={3}",
            nextId, dir, file, fi.Length);
            }

            _logger.Info("SaveZipFilesToDbAsync end. added={0}", added);
            // Returns only rows added in this call, excluding missing files and duplicates.
            return added;
        }

        /// <summary>
        /// Copies the stream into memory in 128 KiB chunks until ReadAsync returns 0, so the whole
        /// content is held at once.
        /// </summary>
        private static async Task<byte[]> ReadAllBytesAsync(Stream input, CancellationToken ct)
        {
            using var ms = new MemoryStream();
            var buffer = new byte[128 * 1024];
            int read;
            while ((read = await input.ReadAsync(buffer, 0, buffer.Length, ct).ConfigureAwait(false)) > 0)
                ms.Write(buffer, 0, read);

            return ms.ToArray();
        }

        /// <summary>
        /// Returns the SHA-256 of the bytes as 64 lowercase hex characters, two per hash byte.
        /// </summary>
        private static string ComputeSha256Hex(byte[] data)
        {
            using var sha = SHA256.Create();
            var hash = sha.ComputeHash(data);

            var sb = new StringBuilder(hash.Length * 2);
            for (var i = 0; i < hash.Length; i++)
                sb.Append(hash[i].ToString("x2"));

            return sb.ToString();
        }

    }
}
