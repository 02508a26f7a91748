/*
 * Reads a KSeF FA invoice XML stream and decides whether it is a sale (the firm's NIP is in
 * Podmiot1) or a purchase (it is in Podmiot2). It then stores the header and its line items
 * through the matching pair of mappers. The header id is drawn before mapping so every item can
 * point at it through INVOICE_ID. The KSeF number and date come from the file-name info, not from
 * the XML. All inserts are saved and committed in one transaction, and the caller gets the header
 * id with the direction.
 */
using KSeF.Client.Api.Services;
using PririDor.Application.Helpers;
using PririDor.Contracts.KsefModelsDto;
using FenvaLin.Helpers;
using FenvaLin.KsefModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace KsefConnect
{
    /// <summary>
    /// Holds one firm's identity for its whole lifetime; each ImportAsync call handles one document
    /// on its own.
    /// </summary>
    public class KsefInvoiceImporter
    {
        private readonly KsefDbContext _db;

        private readonly Mappers.IKsefBuyInvoiceHeaderMapper _buyHeaderMapper;
        private readonly Mappers.IKsefBuyInvoiceItemsMapper _buyItemsMapper;
        private readonly Mappers.IKsefSellInvoiceHeaderMapper _sellHeaderMapper;
        private readonly Mappers.IKsefSellInvoiceItemsMapper _sellItemsMapper;

        private readonly int _firmNumber;
        /// <summary>
        /// Normalized once here so that it compares in the same form as the party NIPs, which
        /// ImportAsync passes through the same NormalizeNip.
        /// </summary>
        private readonly string _firmNipNormalized;

        /// <summary>
        /// Every element lookup is qualified with this namespace, so a document in any other
        /// namespace fails the root check below.
        /// </summary>
        private static readonly XNamespace Ns = "http://crd.gov.pl/wzor/2025/06/25/13775/";

        public KsefInvoiceImporter(
          KsefDbContext db,
          Mappers.IKsefBuyInvoiceHeaderMapper buyHeaderMapper,
          Mappers.IKsefBuyInvoiceItemsMapper buyItemsMapper,
          Mappers.IKsefSellInvoiceHeaderMapper sellHeaderMapper,
          Mappers.IKsefSellInvoiceItemsMapper sellItemsMapper,
          int firmNumber,
          string firmNip)
        {
            _db = db;

            _buyHeaderMapper = buyHeaderMapper;
            _buyItemsMapper = buyItemsMapper;
            _sellHeaderMapper = sellHeaderMapper;
            _sellItemsMapper = sellItemsMapper;

            _firmNumber = firmNumber;
            _firmNipNormalized = KsefConverter.NormalizeNip(firmNip);
        }


        public async Task<(int Id, EnumHelper Typ)> ImportAsync(Stream xmlStream, KsefFileNameInfo ksefDateNumber, CancellationToken ct = default)
        {
            var document = XDocument.Load(xmlStream);
            var root = document.Root;

            if (root == null || root.Name != Ns + "Faktura")
                throw new Exception("To nie jest poprawny plik FA KSeF (element root != Faktura).");

            var podm1 = root.Element(Ns + "Podmiot1");
            var podm2 = root.Element(Ns + "Podmiot2");

            var whoP1 = podm1?.Element(Ns + "DaneIdentyfikacyjne");
            var whoP2 = podm2?.Element(Ns + "DaneIdentyfikacyjne");

            var nipP1 = KsefConverter.NormalizeNip(whoP1?.Element(Ns + "NIP")?.Value);
            var nipP2 = KsefConverter.NormalizeNip(whoP2?.Element(Ns + "NIP")?.Value);

            EnumHelper kierunek;
            // Podmiot1 is tested first, so a document where the firm is on both sides is imported
            // as a sale.
            if (nipP1 == _firmNipNormalized)
                kierunek = EnumHelper.Sales;
            else if (nipP2 == _firmNipNormalized)
                kierunek = EnumHelper.Purchase;
            else
                throw new Exception($"NIP firmy {_firmNipNormalized} nie występuje w Podmiot1 ani Podmiot2 (P1={nipP1}, P2={nipP2}).");

            var fa = root.Element(Ns + "Fa");
            if (fa == null)
                throw new Exception("Brak elementu <Fa> w dokumencie.");

            //Mapping
            int headerId;

            // Declared with using, so if mapping or saving throws, the transaction is disposed
            // uncommitted and nothing from this call is persisted.
            using var tx = await _db.Database.BeginTransactionAsync(ct);

            switch (kierunek)
            {
                case EnumHelper.Purchase:
                    // The id is taken before the header is mapped because the item loop below
                    // needs it for INVOICE_ID.
                    headerId = _db.NextValueForKsef("ZALVIRIA_ZAK_ID_GEN"); // ID = generator (trigger może nadpisać; ok)
                    var header = _buyHeaderMapper.MapHeader(root);              // mapper buy
                    header.ID = headerId;
                    header.FIRM_NUMBER = _firmNumber;
                    header.KSEF_NUMBER = ksefDateNumber.KsefNumber;
                    header.KSEF_DATE = ksefDateNumber.KsefDate;
                    // Year and month come from the KSeF date, not from any date in the XML; a
                    // KsefDate in March gives MIESIAC 3.
                    header.ROK = ksefDateNumber.KsefDate.Year;
                    header.MIESIAC = ksefDateNumber.KsefDate.Month;

                    _db.KsefBuyInvoices.Add(header);

                    var buyItems = _buyItemsMapper.MapItems(fa);
                    foreach (var it in buyItems)
                    {
                        // Each item gets its own id with one generator call per item, so an
                        // invoice with five lines makes five calls here.
                        it.ID = _db.NextValueForKsef("ZALVIRIA_ZAKPOZ_ID_GEN");
                        it.INVOICE_ID = headerId;
                    }

                    _db.KsefBuyInvoicesPos.AddRange(buyItems);
                    break;
                case EnumHelper.Sales:
                    // Mirrors the purchase branch, but uses the sales generators, mappers and
                    // sets.
                    headerId = _db.NextValueForKsef("ZALVIRIA_SP_ID_GEN");       // ID = generator (trigger może nadpisać; ok)
                    var sellHeader = _sellHeaderMapper.MapHeader(root);              // mapper sell
                    sellHeader.ID = headerId;
                    sellHeader.FIRM_NUMBER = _firmNumber;
                    sellHeader.KSEF_NUMBER = ksefDateNumber.KsefNumber;
                    sellHeader.KSEF_DATE = ksefDateNumber.KsefDate;
                    sellHeader.ROK = ksefDateNumber.KsefDate.Year;
                    sellHeader.MIESIAC = ksefDateNumber.KsefDate.Month;

                    _db.KsefSellInvoices.Add(sellHeader);

                    var sellItems = _sellItemsMapper.MapItems(fa);
                    foreach (var it in sellItems)
                    {
                        it.ID = _db.NextValueForKsef("ZALVIRIA_SPPOZ_ID_GEN");
                        it.INVOICE_ID = headerId;
                    }
                    _db.KsefSellInvoicesPos.AddRange(sellItems);
                    break;
                default:
                    throw new InvalidOperationException($"Nieobsługiwany kierunek faktury: {kierunek}");
            }

            // Commit comes only after a successful save, so a failed save leaves the transaction
            // to be rolled back on dispose.
            await _db.SaveChangesAsync(ct);
            await tx.CommitAsync(ct);

            // Returns the id assigned before saving, together with the direction chosen from the
            // NIP match.
            return (headerId, kierunek);
        }

    }
}
