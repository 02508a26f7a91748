/*
 * A link row holding the ids ID_WPISU_VAT and ID_GTU_VAT, a POZYCJA number, and references to the
 * FI_REJESTR_VAT and R3_VAT_GRUPY_TOWAROW_I_USLUG rows.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace VelbeLor.FModels
{
	public class FI_REJESTR_VAT_GTU_POW
	{
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID_WPISU_VAT { get; set; }
		public int ID_GTU_VAT { get; set; }
		public int POZYCJA { get; set; }
		public R3_VAT_GRUPY_TOWAROW_I_USLUG GtuConnect { get; set; } = null;
		public FI_REJESTR_VAT VatRegister { get; set; } = null;
	}
}
