/*
 * Contact entity with name, TAXID and address strings, an integer ARCHIWALNY and a Firms
 * collection that starts as an empty set.
 */
using FenvaLin.FModels;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenvaLin.FModels
{
    public class R3_CONTACTS
    {
        /// <summary>
        /// The database does not generate ID, so each new contact needs its ID set before saving.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int ID { get; set; }
        public string? SHORT_NAME { get; set; }
        public string? FULL_NAME { get; set; }
        public string? TAXID { get; set; }
        public string? STREET { get; set; }
        public string? BUILDING_NUMBER { get; set; }
        public string? APARTMENT_NUMBER { get; set; }
        public string? ZIPCODE { get; set; }
        public string? PLACE { get; set; }
        public int ARCHIWALNY { get; set; }
        public virtual ICollection<R3_CONTACTS_FIRMS> Firms { get; set; } = new HashSet<R3_CONTACTS_FIRMS>();
    }
}
