/*
 * Plain entity for one amount line under an FI_REJESTR_VAT entry, reached through VAT_ID and Vat.
 * It stores netto, VAT and brutto amounts side by side and computes none of them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelbeLor.FModels
{
	public class FI_REJESTR_VAT_POZ
	{
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
		public int VAT_ID { get; set; }
		public int VAT_RATE_ID { get; set; }
		/// <summary>
		/// VAT_RATE_VALUE may be null while VAT_RATE_ID always holds a number, so readers of the
		/// rate must handle a missing value.
		/// </summary>
		public decimal? VAT_RATE_VALUE { get; set; }
		public decimal AMOUNT_NETTO { get; set; }
		public decimal AMOUNT_VAT { get; set; }
		public decimal AMOUNT_BRUTTO { get; set; }
		public int IMPORTED { get; set; }
		public int EDIT_TIME { get; set; }
		public string C_IDENT { get; set; }
		public string M_IDENT { get; set; }
		public DateTime? C_DATE { get; set; }
		public DateTime? M_DATE { get; set; }
		public string COR_TYPE { get; set; }
		public FI_REJESTR_VAT Vat { get; set; } = null;
	}
}
