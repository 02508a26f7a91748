// ReSharper disable once CheckNamespace

using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelbeLor.FModels;

/// <summary>
/// Tables stores documents settlements
/// </summary>
public partial class R3_SETTLEMENT
{
    /// <summary>
    /// Settlement table primary key
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.None)]

    public int ID { get; set; }

    /// <summary>
    /// Settlement document id
    /// </summary>
    public int ACCOUNT_DOC_ID { get; set; }

    /// <summary>
    /// Settlement document partner id 
    /// </summary>
    public int CONTACT_ID { get; set; }

    /// <summary>
    /// Setttlement document operation type
    /// <para> WN – settlement debit</para>
    /// <para>"MA" – settlement credit</para>
    /// </summary>
    public string SETTLE_TYPE { get; set; } = null!;

    /// <summary>
    /// Settlement amount in PLN curency
    /// </summary>
    public decimal AMOUNT_PLN { get; set; }

    /// <summary>
    /// Settlement amount in document currency
    /// </summary>
    public decimal AMOUNT_CURR { get; set; }

    /// <summary>
    /// Settlement document currency code
    /// </summary>
    public string CURRENCY_CODE { get; set; } = null!;

    /// <summary>
    /// Settlement description
    /// </summary>
    public string? DESCRIPTION { get; set; }

    /// <summary>
    /// Operation date
    /// </summary>
    public DateTime OPERATION_DATE { get; set; }

    /// <summary>
    /// Payment date
    /// </summary>
    public DateTime? PAYMENT_DATE { get; set; }

    /// <summary>
    /// User who created the setllement
    /// </summary>
    public string? C_IDENT { get; set; }

    /// <summary>
    /// "User who modificated the setllement
    /// Aktualny użytkownik, który zmodyfikował rozliczenie (rekord)
    /// </summary>
    public string? M_IDENT { get; set; }

    /// <summary>
    /// Main document id
    /// </summary>
    public int? ID_DOK_AGREGUJACEGO { get; set; }

    #region Additional Fields
    /// <summary>
    /// Is currency diffrent setllement
    /// <para> 0- no
    /// 1- yes
    /// </para>
    /// </summary>
    public int IS_CURR_DIFF { get; set; } = 0;

    /// <summary>
    /// Settlement is payment exchanged
    /// <para>
    /// 0 No, 1 Yes
    /// </para>
    /// </summary>
    public int IS_PAYMENT { get; set; } = 0;

    /// <summary>
    /// Settlement creted date
    /// </summary>
    public DateTime C_DATE { get; set; } = DateTime.Now;

    /// <summary>
    /// Settlement modyfied date
    /// </summary>
    public DateTime M_DATE { get; set; } = DateTime.Now;

    /// <summary>
    /// Added imported settlement 
    /// </summary>
    public int IMPORTED { get; set; } = 0;

    /// <summary>
    /// Settlement edit time
    /// </summary>
    public int EDIT_TIME { get; set; } = 0;

    /// <summary>
    /// Plain 0/1-style integer flag with default 0; its meaning is not documented here.
    /// </summary>
    public int KORYGUJACY { get; set; } = 0;

    /// <summary>
    /// Junior Accounting ASSYSTENT database settlemen signature ( version 2010 and older)
    /// </summary>
    public string? SYGNATURA { get; set; } = null;

    /// <summary>
    /// Hidden settlement value
    /// </summary>
    public int UKRYCIE { get; set; } = 0;

    /// <summary>
    /// 1- system generated settlement, delated with the document
    /// 0- manual dettlement, (VAT and other)
    /// <para> "NOTYPU" - Automatic settlements created from corrective documents</para>
    /// </summary>
    public int SYSTEMOWY { get; set; } = 1;

    /// <summary>
    /// Settlement is interest operation
    /// <para> 0 no, 1 yes</para>
    /// </summary>
    public int ODSETKOWY { get; set; } = 0;

    /// <summary>
    /// Hidden settlement VAT correcting purchase document
    /// unused
    /// 0
    /// </summary>
    public int UKRYCIE_KOREKTA_KUP_VAT { get; set; } = 0;

    /// <summary>
    /// Settlement is archive
    /// </summary>
    public int ARCHIWALNY { get; set; } = 0;

    /// <summary>
    /// Main accounting document id
    /// </summary>
    public int? ACCOUNT_DOC_ID_MAIN { get; set; }

    /// <summary>
    /// Settlement setlement ID
    /// </summary>
    public int? ID_ROZRACHUNKU_ROZLICZANEGO { get; set; }

    /// <summary>
    /// Settlement calling ID
    /// </summary>
    public int? ID_ROZRACHUNKU_ROZLICZAJACEGO { get; set; }

    /// <summary>
    /// Hidden settlement from PIT and VAT purchase extra operation Income tax act
    /// <para> 0 No, 1 Yes</para>
    /// </summary>
    public int UKRYCIE_ULGA_PIT_VAT { get; set; } = 0;

    /// <summary>
    /// Split payments mechanism operation value
    /// <para> 0 no, 1 yes</para>
    /// </summary>
    public int MECHANIZM_PODZIELONEJ_PLATNOSCI { get; set; } = 0;

    /// <summary>
    /// Payment document issued value
    /// <para> 0 no, 1 yes</para>
    /// </summary>
    public int WYSTAWIONO_POLECENIE_PRZELEWU { get; set; } = 0;
    #endregion
}
