using System.Xml.Linq;
using FenvaLin.KsefModels;

namespace KsefConnect.Mappers;

/// <summary>Maps the root (Faktura) of an FA(3) purchase invoice to its header.</summary>
public interface IKsefBuyInvoiceHeaderMapper
{
    ZALVIRIA_ZAK MapHeader(XElement root);
}

/// <summary>Maps the Fa element of an FA(3) purchase invoice to its items.</summary>
public interface IKsefBuyInvoiceItemsMapper
{
    List<ZALVIRIA_ZAKPOZ> MapItems(XElement fa);
}

/// <summary>Maps the root (Faktura) of an FA(3) sales invoice to its header.</summary>
public interface IKsefSellInvoiceHeaderMapper
{
    ZALVIRIA_SP MapHeader(XElement root);
}

/// <summary>Maps the Fa element of an FA(3) sales invoice to its items.</summary>
public interface IKsefSellInvoiceItemsMapper
{
    List<ZALVIRIA_SPPOZ> MapItems(XElement fa);
}
