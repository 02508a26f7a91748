/*
 * Entity for a contact holding name, TAXID and address strings, an ARCHIWALNY integer, and a
 * collection of linked R3_CONTACTS_FIRMS rows.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace VelbeLor.FModels;

public class R3_CONTACTS
{
    /// <summary>
    /// The database does not generate ID, so the caller supplies it.
    /// </summary>
    [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
    public int ID { get; set; }
    public string SHORT_NAME { get; set; }
    public string FULL_NAME { get; set; }
    public string TAXID { get; set; }
    public string STREET { get; set; }
    public string BUILDING_NUMBER { get; set; }
    public string APARTMENT_NUMBER { get; set; }
    public string ZIPCODE { get; set; }
    public string PLACE { get; set; }
    public int ARCHIWALNY { get; set; }
    /// <summary>
    /// The HashSet starts empty and keeps each R3_CONTACTS_FIRMS instance at most once under that
    /// type's equality.
    /// </summary>
    public virtual ICollection<R3_CONTACTS_FIRMS> Firms { get; set; } = new HashSet<R3_CONTACTS_FIRMS>();

}
