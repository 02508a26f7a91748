/*
 * Entity for a single book entry that carries base amounts and foreign-currency amounts, each with
 * an optional rate-table ID. It has navigations to its R3_ACCOUNT_DOCUMENTS header, an
 * FI_LATA_OBRACHUNKOWE year and an R3_SETTLEMENT.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelbeLor.FModels;

public class KR_DOKUMENTY_KSIEGA
{
    /// <summary>
    /// The database does not generate ID, so the caller must assign a unique value before saving.
    /// </summary>
    [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
    public int ID { get; set; }
    public int ID_ROKU { get; set; }
    public int ACCOUNT_DOC_ID { get; set; }
    public int? NR_KSIEGI { get; set; }
    public int? TYP_ZAPISU { get; set; }
    /// <summary>
    /// Each of the four amounts uses an explicit backing field that starts at 0, so an unset amount
    /// reads 0, not null.
    /// </summary>
    private decimal _kwota = 0;
    public decimal KWOTA
    {
        get { return _kwota; }
        set { _kwota = value; }
    }
    private decimal _kwotaDodatkowa = 0;
    public decimal KWOTA_DODATKOWA
    {
        get { return _kwotaDodatkowa; }
        set { _kwotaDodatkowa = value; }
    }
    public string OPIS_OPERACJI { get; set; }
    public string UWAGI { get; set; }
    public int IMPORTED { get; set; }
    public int EDIT_TIME { get; set; }
    public string C_IDENT { get; set; }
    public string M_IDENT { get; set; }
    /// <summary>
    /// These stamps are nullable here, unlike the non-null C_DATE and M_DATE on
    /// R3_ACCOUNT_DOCUMENTS.
    /// </summary>
    public DateTime? C_DATE { get; set; }
    public DateTime? M_DATE { get; set; }
    public int? ID_ROZRACHUNKU { get; set; }
    public string OPIS_KOSZTY_BR { get; set; }
    private decimal _kwotaWal = 0;
    public decimal KWOTA_WAL
    {
        get { return _kwotaWal; }
        set { _kwotaWal = value; }
    }
    private decimal _kwotaDodWal = 0;
    public decimal KWOTA_DOD_WAL
    {
        get { return _kwotaDodWal; }
        set { _kwotaDodWal = value; }
    }
    public string WALUTA { get; set; }
    public string WALUTA_DODATKOWA { get; set; }
    /// <summary>
    /// A null value means no rate table is recorded for that amount.
    /// </summary>
    public int? ID_TABELI_KURSOWEJ_KWOTY { get; set; }
    public int? ID_TABELI_KURSOWEJ_KWOTY_DOD { get; set; }
    /// <summary>
    /// Złączenie rozrachunków
    /// </summary>
    public R3_SETTLEMENT Settlements { get; set; }

    /// <summary>
    /// Both navigations start null and stay null unless whatever loads or builds the entry assigns
    /// them.
    /// </summary>
    public R3_ACCOUNT_DOCUMENTS AccountDocument { get; set; } = null;
    public FI_LATA_OBRACHUNKOWE AccYear { get; set; } = null;

}
