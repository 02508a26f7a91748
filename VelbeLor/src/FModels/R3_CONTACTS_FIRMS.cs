/*
 * Entity row of further data for one contact (CONTACT_ID), with nullable text, number and account
 * columns and a Contact navigation property.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelbeLor.FModels;

public class R3_CONTACTS_FIRMS
{
    /// <summary>
    /// The database does not generate ID, so the value set in code is inserted as is, and an unset
    /// ID goes in as 0.
    /// </summary>
    [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
    public int ID { get; set; }
    public int CONTACT_ID { get; set; }
    public int? TYPE_ID { get; set; }
    public string? REGON { get; set; }
    public string? REJ_SAD { get; set; }
    public string? DELIVERER_ACCOUNT { get; set; }
    public string? PURCHASER_ACCOUNT { get; set; }
    public string? OUR_NUMBER_BY_CONTACT { get; set; }
    public long? MASS_PAYMENT_NR { get; set; }
    public string? EORI { get; set; }

    public virtual R3_CONTACTS Contact { get; set; }
}
