/*
 * Entity for a document header that owns collections of KR_DOKUMENTY_KSIEGA entries, FI_DEKRETY
 * rows and FI_REJESTR_VAT rows. Contact details such as name, NIP and address are stored as copies
 * on the document rather than as a link. Its defaults make a new instance a non-internal, unclosed
 * document of kind 4 in state W. Its counters and numbers start at zero, and its creation and
 * modification stamps are taken at construction.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelbeLor.FModels;

public class R3_ACCOUNT_DOCUMENTS
{
    /// <summary>
    /// As with the entries, the caller assigns ID because the database does not generate it.
    /// </summary>
    [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
    public int ID { get; set; }
    public int? DOC_ID { get; set; }
    public string DOCUMENT_NUMBER { get; set; }
    /// <summary>
    /// This has no default, so it stays DateTime.MinValue until it is set.
    /// </summary>
    public DateTime DOCUMENT_DATE { get; set; }
    public int DOC_KIND_ID { get; set; } = 4; //Zakup
    public int INTERNAL_DOCUMENT { get; set; } = 0;
    public string C_IDENT { get; set; }
    public string M_IDENT { get; set; }
    /// <summary>
    /// DateTime.Now is read when the object is constructed, so both stamps hold local construction
    /// time until they are changed.
    /// </summary>
    public DateTime C_DATE { get; set; } = DateTime.Now;
    public DateTime M_DATE { get; set; } = DateTime.Now;
    public string ACCOUNT_CODE { get; set; }
    public int? ACCOUNT_CODE_ID { get; set; }
    public DateTime? ACCOUNT_DATE { get; set; }
    public int ACCOUNT_NUM { get; set; } = 0;
    public string ACCOUNT_NUM_FULL { get; set; }
    public string ACCOUNT_DOC_STATE { get; set; } = "W"; //Statusm możliwe wartości: W - wprowadzony, Z - zaksięgowany do ksiąg rachunkowych
    public int ACCOUNT_DOC_CLOSED { get; set; } = 0;
    public int CONTACT_ID { get; set; }
    public string CONTACT_NAME { get; set; }
    public string CONTACT_FULL_NAME { get; set; }
    public string CONTACT_EUCODE { get; set; }
    public string CONTACT_NIP { get; set; }
    public string CONTACT_ZIPCODE { get; set; }
    public string CONTACT_PLACE { get; set; }
    public string CONTACT_ADDRESS { get; set; }
    public string CONTACT_BUILDING_NUMBER { get; set; }
    public string CONTACT_APARTMENT_NUMBER { get; set; }
    public string CONTACT_COUNTRY { get; set; }
    public string CONTACT_JPK_CODE { get; set; }
    public int? DOC_GROUP_ID { get; set; }
    /// <summary>
    /// These ZAPIS_ integers, and ZAPIS_ROSS below, all start at 0 on a new instance.
    /// </summary>
    public int ZAPIS_KH { get; set; } = 0;
    public int ZAPIS_KR { get; set; } = 0;
    public int ZAPIS_RC { get; set; } = 0;
    public int ZAPIS_RS { get; set; } = 0;
    public int ZAPIS_RZ { get; set; } = 0;
    public string CHK_IDENT { get; set; } = null;
    public string A_IDENT { get; set; } = null;
    public int IMPORTED { get; set; } = 0;
    public int EDIT_TIME { get; set; } = 0;
    public string D_IDENT { get; set; } = null;
    public DateTime? D_DATE { get; set; } = null;
    public string DESCRIPTION { get; set; } = null;
    public string GUID { get; set; } = null;
    public DateTime? SOURCE_M_DATE { get; set; } = null; 
    public int? SUGGESTED_CODE_NR { get; set; } = null;
    public int SUGGESTED_NR_USED { get; set; } = 0;
    //Data ewidencji dla rozliczenia podatku od towarów i usług
    public DateTime DOCUMENT_OP_DATE { get; set; }
    public int TYP_POCHODZENIA { get; set; } = 0;
    public int? ID_POCHODZENIA { get; set; } = null;
    public int? ACCOUNT_SEPARATION_ID { get; set; } = null;
    public string NUMER_DOKUMENTU_SAD { get; set; } = null;
    public DateTime? DATA_DOKUMENTU_SAD { get; set; } = null;
    public int ZAPIS_ROSS { get; set; } = 0;
    public DateTime? DATA_UZYSKANIA_PRZYCHODU { get; set; } = null;
    public string KSEF_NR_FAKTURY { get; set; } = null;
    public DateTime? KSEF_DATA_FAKTURY { get; set; } = null;
    public string KSEF_NR_FAKTURY_KORYGOWANEJ { get; set; } = null;

    /// <summary>
    /// The collections start empty, not null, so code can add rows to a new document without
    /// creating them first.
    /// </summary>
    public ICollection<KR_DOKUMENTY_KSIEGA> AccountBook { get; set; } = new List<KR_DOKUMENTY_KSIEGA>();
    public ICollection<FI_DEKRETY> Decrees { get; set; } = new List<FI_DEKRETY>();
    public ICollection<FI_REJESTR_VAT> VatRegister { get; set; } = new List<FI_REJESTR_VAT>();
}
