using System.ComponentModel.DataAnnotations.Schema;
using VelbeLor.FModels;

namespace VelbeLor.FModels
{
    /// <summary>
    /// Per-fiscal-year numbering settings for a document code, overriding the code's own NUM_*
    /// values for that year.
    /// </summary>
    public class R3_KODY_DOK_LATA_OBRACH
    {
        public int ID { get; set; }
        // ID_KODU – Foreign Key to AccDocCodes (R3_KODY_DOK)
        [ForeignKey("AccDocCodes")]
        public int ID_KODU { get; set; }

        // ID_ROKU_OBRACHUNKOWEGO – Foreign Key to FI_LATA_OBRACHUNKOWE
        [ForeignKey("AccountYears")]
        public int ID_ROKU_OBRACHUNKOWEGO { get; set; }

        // Numbering details
        public int NUM_STARTOWY { get; set; }
        public string NUM_MASKA { get; set; }
        public int NUM_SPOSOB { get; set; }

        // ASEP fields – if needed
        public int ASEP_UNIQUE { get; set; }

        // Navigation properties – force lazy loading
        public virtual R3_KODY_DOK AccDocCodes { get; set; }
        /// <summary>
        /// Virtual so Entity Framework can lazy-load the year; ID_ROKU_OBRACHUNKOWEGO names this
        /// property in its ForeignKey attribute.
        /// </summary>
        public virtual FI_LATA_OBRACHUNKOWE AccountYears { get; set; }
    }
}
