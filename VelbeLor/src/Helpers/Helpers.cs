namespace VelbeLor.Helpers;

/// <summary>
/// Helpers
/// </summary>
public enum EnumHelper
{
    // Sales - Sprzedaż
    Sales,

    // Purchase - Zakup
    Purchase
}

/// <summary>
///  Book position in accounting database
/// <para> 7 - sprzedaz towarów i uslug </para>
/// <para>8 - inny przychód</para>
/// <para>10 zakup towarów i usług dotyczy pozycji typu 'towar'</para> 
/// <para>11 - zakup kosztów  zakup usług</para> 
/// <para>14 - inny zakup</para> 
/// </summary>
public enum BookPosition
{
    /// <summary>
    /// Values match the book column numbers stored in the accounting database, so they must not be
    /// renumbered.
    /// </summary>
    SellGoodsServices = 7,
    OtherSell = 8,
    BuyGoods = 10,
    BuyCost = 11,
    OtherBuy = 14
}

public enum AccDocStatus
{
    /// <summary>
    /// Explicit values are stored status codes; changing them would misread existing rows.
    /// </summary>
    Register = 0,
    InBuffer = 1,
}

/// <summary>
/// Source of document issue date
/// </summary>
public enum DateSource
{
    KsefIssueDate,
    IssueDate,
    OperationDate,
}

/// <summary>
/// Based on descriptionId, one specific entity (document or KSeF) is returned.
/// Note: 'ConsDescription' is aggregated from multiple sources - one or more entities.
/// </summary>
public enum DescriptionType
{
    KsefNumber,
    InvoiceNumber,
    ConsDescription,
    DescriptionFromHand,
}

/// <summary>
/// Order gives TEST=0, DEMO=1, PROD=2; reordering changes any persisted numeric value.
/// </summary>
public enum KsefEnvironment { TEST, DEMO, PROD }
