/*
 * Entity with a caller-assigned ID, the KOD, NAZWA and NUM_MASKA strings, and integer fields such
 * as MODUL, RODZAJ_DOKUMENTU and the NUM_ settings.
 */
using FenvaLin.FModels;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenvaLin.FModels
{
    public class R3_KODY_DOK
    {
        /// <summary>
        /// No value is generated by the database, so ID must be set before the row is added.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int ID { get; set; }
        public string? KOD { get; set; }
        public int MODUL { get; set; }
        public int RODZAJ_DOKUMENTU { get; set; }
        public string? NAZWA { get; set; }
        public int NUM_STARTOWY { get; set; }
        public string? NUM_MASKA { get; set; }
        public int NUM_SPOSOB { get; set; }
        public int NUM_ZMIANA_NUM { get; set; }
        public int NUM_POWT_NUM { get; set; }
        public int ARCHIWALNY { get; set; }
    }
}
