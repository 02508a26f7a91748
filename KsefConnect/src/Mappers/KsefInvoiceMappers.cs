/*
 * Turns FA(3) invoice XML into header and item rows for both purchases and sales. Fa3Reader does
 * all element reading into neutral Header and Item records; each mapper only picks the
 * counterparty element and copies the record into its own entity type. Only values read from XML
 * are filled: IDs, INVOICE_ID, FIRM_NUMBER and the KSeF fields keep their defaults.
 */
using System.Xml.Linq;
using FenvaLin.KsefModels;
using PririDor.Application.Helpers;

namespace KsefConnect.Mappers;

/// <summary>
/// Reads the FA(3) values that both directions store; the counterparty is the seller (Podmiot1) on
/// a purchase and the buyer (Podmiot2) on a sale.
/// </summary>
internal static class Fa3Reader
{
    /// <summary>
    /// Every lookup is qualified with this namespace, so an element in any other namespace counts
    /// as missing.
    /// </summary>
    internal static readonly XNamespace Ns = "http://crd.gov.pl/wzor/2025/06/25/13775/";

    internal sealed record Header(string Number, DateTime IssueDate, string Nip, string Name, string Currency,
        decimal Net, decimal Vat, decimal Gross);

    internal sealed record Item(int LineNo, string Name, string Unit, decimal Quantity, decimal UnitPriceNet,
        decimal NetValue, string VatRate);

    /// <summary>
    /// party names the element, Podmiot1 or Podmiot2, whose DaneIdentyfikacyjne supplies the NIP
    /// and name.
    /// </summary>
    internal static Header ReadHeader(XElement root, string party)
    {
        // Only Fa is required; a missing counterparty element leaves the NIP input and Name null.
        var fa = root.Element(Ns + "Fa") ?? throw new Exception("Brak elementu <Fa> w dokumencie.");
        var who = root.Element(Ns + party)?.Element(Ns + "DaneIdentyfikacyjne");

        // P_14_xW repeat the VAT in PLN for a foreign currency, so they are not added again.
        return new Header(
            Value(fa, "P_2"),
            KsefConverter.ParseDateRequired(Value(fa, "P_1")),
            KsefConverter.NormalizeNip(who?.Element(Ns + "NIP")?.Value),
            who?.Element(Ns + "Nazwa")?.Value,
            Value(fa, "KodWaluty"),
            Sum(fa, e => e.StartsWith("P_13_")),
            Sum(fa, e => e.StartsWith("P_14_") && !e.EndsWith("W")),
            KsefConverter.ParseDecimal(Value(fa, "P_15")));
    }

    internal static List<Item> ReadItems(XElement fa)
        => fa.Elements(Ns + "FaWiersz").Select(w => new Item(
            KsefConverter.ParseIntOrNull(Value(w, "NrWierszaFa")) ?? 0,
            Value(w, "P_7"),
            Value(w, "P_8A"),
            KsefConverter.ParseDecimal(Value(w, "P_8B")),
            KsefConverter.ParseDecimal(Value(w, "P_9A")),
            KsefConverter.ParseDecimal(Value(w, "P_11")),
            Value(w, "P_12"))).ToList();

    /// <summary>
    /// Returns null when the child element is absent.
    /// </summary>
    private static string Value(XElement parent, string name) => parent.Element(Ns + name)?.Value;

    /// <summary>
    /// Adds each direct child of Fa whose local name passes the filter: with P_13_1 = 100 and
    /// P_13_2 = 50 the net is 150, and VAT from P_14_1 = 23 ignores P_14_1W.
    /// </summary>
    private static decimal Sum(XElement fa, Func<string, bool> name)
        => fa.Elements().Where(e => name(e.Name.LocalName)).Sum(e => KsefConverter.ParseDecimal(e.Value));
}

public sealed class KsefBuyInvoiceHeaderMapper : IKsefBuyInvoiceHeaderMapper
{
    public ZALVIRIA_ZAK MapHeader(XElement root)
    {
        var h = Fa3Reader.ReadHeader(root, "Podmiot1");
        return new ZALVIRIA_ZAK
        {
            INVOICE_NUMBER = h.Number, ISSUE_DATE = h.IssueDate, CONTRACTOR_NIP = h.Nip, CONTRACTOR_NAME = h.Name,
            CURRENCY = h.Currency, NET_AMOUNT = h.Net, VAT_AMOUNT = h.Vat, GROSS_AMOUNT = h.Gross
        };
    }
}

public sealed class KsefSellInvoiceHeaderMapper : IKsefSellInvoiceHeaderMapper
{
    public ZALVIRIA_SP MapHeader(XElement root)
    {
        var h = Fa3Reader.ReadHeader(root, "Podmiot2");
        return new ZALVIRIA_SP
        {
            INVOICE_NUMBER = h.Number, ISSUE_DATE = h.IssueDate, CONTRACTOR_NIP = h.Nip, CONTRACTOR_NAME = h.Name,
            CURRENCY = h.Currency, NET_AMOUNT = h.Net, VAT_AMOUNT = h.Vat, GROSS_AMOUNT = h.Gross
        };
    }
}

public sealed class KsefBuyInvoiceItemsMapper : IKsefBuyInvoiceItemsMapper
{
    /// <summary>
    /// Copies each Item field by field; ID and INVOICE_ID stay 0.
    /// </summary>
    public List<ZALVIRIA_ZAKPOZ> MapItems(XElement fa)
        => Fa3Reader.ReadItems(fa).Select(i => new ZALVIRIA_ZAKPOZ
        {
            LINE_NO = i.LineNo, NAME = i.Name, UNIT = i.Unit, QUANTITY = i.Quantity,
            UNIT_PRICE_NET = i.UnitPriceNet, NET_VALUE = i.NetValue, VAT_RATE = i.VatRate
        }).ToList();
}

public sealed class KsefSellInvoiceItemsMapper : IKsefSellInvoiceItemsMapper
{
    public List<ZALVIRIA_SPPOZ> MapItems(XElement fa)
        => Fa3Reader.ReadItems(fa).Select(i => new ZALVIRIA_SPPOZ
        {
            LINE_NO = i.LineNo, NAME = i.Name, UNIT = i.Unit, QUANTITY = i.Quantity,
            UNIT_PRICE_NET = i.UnitPriceNet, NET_VALUE = i.NetValue, VAT_RATE = i.VatRate
        }).ToList();
}
