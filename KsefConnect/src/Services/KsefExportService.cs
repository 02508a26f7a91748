/*
 * Runs a KSeF invoice export for a date range and writes each decrypted package part to a
 * directory. ExportInvoicesAsync warms up the cryptography service and takes one symmetric key and
 * IV, whose encryption info goes with the export request. It starts the export, filtered by
 * PermanentStorage date and subject type, and polls its status every two seconds. When the export
 * completes, it downloads every part from its URL, decrypts it with that same key and IV, and
 * returns the written paths in part order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using KSeF.Client.Core.Interfaces.Clients;
using KSeF.Client.Core.Interfaces.Services;
using KSeF.Client.Core.Models.Invoices;
using KSeF.Client.Core.Models.Sessions;

namespace KsefConnect.Services
{
    public sealed class KsefExportService : IKsefExportService
    {
        private readonly IKSeFClient _ksefClient;
        private readonly ICryptographyService _crypto;
        private readonly HttpClient _httpClient;

        public KsefExportService(
            IKSeFClient ksefClient,
            ICryptographyService crypto,
            HttpClient httpClient)
        {
            _ksefClient = ksefClient ?? throw new ArgumentNullException(nameof(ksefClient));
            _crypto = crypto ?? throw new ArgumentNullException(nameof(crypto));
            _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
        }

        /// <summary>
        /// Eksport faktur z KSeF za zakres (PermanentStorage), wszystkie pliki zapisywane w outputDirectory
        ///
        /// Zwraca listę ścieżek do pobranych, odszyfrowanych plików ZIP.
        /// </summary>
        public async Task<IReadOnlyList<string>> ExportInvoicesAsync(
            DateTime from,
            DateTime to,
            InvoiceSubjectType subjectType,
            string accessToken,
            string outputDirectory,
            CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(accessToken))
                throw new ArgumentException("Brak accessToken.", nameof(accessToken));

            if (string.IsNullOrWhiteSpace(outputDirectory))
                throw new ArgumentException("Brak katalogu docelowego.", nameof(outputDirectory));

            // This runs before any KSeF call, so the directory exists even when the export later
            // fails or returns no parts.
            Directory.CreateDirectory(outputDirectory);

            // 1) Zaszyfruj dane symetryczne do eksportu
            await _crypto.WarmupAsync(cancellationToken);
            // WarmupAsync must complete first. This key and IV are kept for the whole call,
            // because every downloaded part is decrypted with them.
            var encryptionData = _crypto.GetEncryptionData();

            // 2) Filtry zapytania
            var filters = new InvoiceQueryFilters
            {
                DateRange = new DateRange
                {
                    From = from,
                    To = to,
                    DateType = DateType.PermanentStorage
                },
                SubjectType = subjectType,
            };

            // 3) Start eksportu
            var exportRequest = new InvoiceExportRequest
            {
                Encryption = encryptionData.EncryptionInfo,
                Filters = filters
            };

            var exportOperation = await _ksefClient.ExportInvoicesAsync(
                exportRequest,
                accessToken,
                false,
                cancellationToken);

            // The reference number is the only handle for the status polling below, so a response
            // without one throws at once.
            var referenceNumber = exportOperation.ReferenceNumber
                                  ?? throw new InvalidOperationException("Brak numeru referencyjnego eksportu w odpowiedzi.");

            Console.WriteLine("[KSeF] Start eksportu, referenceNumber = " + referenceNumber);

            // 4) Polling statusu eksportu
            InvoiceExportStatusResponse status;
            // There is no time limit here: the loop ends only on code 200, on a code of 400 or
            // more, or on cancellation, and every other code waits two seconds and asks again.
            while (true)
            {
                cancellationToken.ThrowIfCancellationRequested();

                status = await _ksefClient.GetInvoiceExportStatusAsync(
                    referenceNumber,
                    accessToken,
                    cancellationToken);

                Console.WriteLine($"[KSeF] Status eksportu: {status.Status.Code} - {status.Status.Description}");

                // 200 = zakończony sukcesem
                if (status.Status.Code == 200)
                    break;

                // kody >= 400 traktujemy jako błąd
                if (status.Status.Code >= 400)
                    throw new InvalidOperationException($"Eksport nie powiódł się: {status.Status.Code} - {status.Status.Description}");

                await Task.Delay(TimeSpan.FromSeconds(2), cancellationToken);
            }

            // An export that completes with no package or no parts returns an empty list instead
            // of throwing.
            if (status.Package == null || status.Package.Parts == null || status.Package.Parts.Count == 0)
            {
                Console.WriteLine("[KSeF] Brak części w paczce – nie ma czego pobierać.");
                return Array.Empty<string>();
            }

            // 5) Pobranie i odszyfrowanie wszystkich części paczki
            var resultFiles = new List<string>();

            foreach (var part in status.Package.Parts)
            {
                cancellationToken.ThrowIfCancellationRequested();

                Console.WriteLine($"[KSeF] Pobieram część {part.OrdinalNumber}: {part.PartName}");

                // The part URL is fetched with this HttpClient as configured; the accessToken is
                // not added to the request. A non-success status makes EnsureSuccessStatusCode
                // throw, which ends the export with earlier parts already written to disk.
                using var response = await _httpClient.GetAsync(part.Url, cancellationToken);
                response.EnsureSuccessStatusCode();

                var encryptedBytes = await response.Content.ReadAsByteArrayAsync(cancellationToken);

                // odszyfrowanie AES256 na poziomie całej paczki
                var decryptedBytes = _crypto.DecryptBytesWithAES256(
                    encryptedBytes,
                    encryptionData.CipherKey,
                    encryptionData.CipherIv);

                // For example, "part-1.zip.aes" or "part-1.zip.AES" becomes "part-1.zip", while
                // "part-1" becomes "part-1.zip".
                var outputFileName = part.PartName.EndsWith(".aes", StringComparison.OrdinalIgnoreCase)
                    ? part.PartName[..^4]            // usuń ".aes"
                    : part.PartName + ".zip";        // gdyby nie było .aes, dodajemy .zip

                var outputPath = Path.Combine(outputDirectory, outputFileName);

                // An existing file with the same name is overwritten.
                await File.WriteAllBytesAsync(outputPath, decryptedBytes, cancellationToken);

                Console.WriteLine($"[KSeF] Zapisano odszyfrowany ZIP: {outputPath}");
                resultFiles.Add(outputPath);
            }

            return resultFiles;
        }
    }
}
