/*
 * Two entities with caller-assigned integer IDs. R3_VAT_GRUPY_TOWAROW_I_USLUG holds OZNACZENIE
 * with a short and a long description, and R3_VAT_PROCEDURY adds TYP_VAT and the integer
 * DLA_NAGLOWKOW and DLA_POZYCJI fields.
 */
using FenvaLin.FModels;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenvaLin.FModels
{
    public class R3_VAT_GRUPY_TOWAROW_I_USLUG
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int ID { get; set; }
        public string? OZNACZENIE { get; set; }
        public string? OPIS_SKROT { get; set; }
        public string? OPIS { get; set; }
    }

    public class R3_VAT_PROCEDURY
    {
        /// <summary>
        /// As above, the database assigns no ID, so new rows need one set explicitly.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int ID { get; set; }
        public string? TYP_VAT { get; set; }
        public string? OZNACZENIE { get; set; }
        public string? OPIS_SKROT { get; set; }
        public string? OPIS { get; set; }
        public int DLA_NAGLOWKOW { get; set; }
        public int DLA_POZYCJI { get; set; }
    }    
}
