/*
 * One line of a sales invoice taken from an FA(3) FaWiersz element; amounts are decimals and the
 * VAT rate is kept as text.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenvaLin.KsefModels
{
	/// <summary>
	/// Item of a sales invoice; INVOICE_ID is the ZALVIRIA_SP row.
	/// </summary>
	public class ZALVIRIA_SPPOZ
	{
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
		/// <summary>
		/// The items mapper leaves INVOICE_ID and ID at zero.
		/// </summary>
		public int INVOICE_ID { get; set; }
		/// <summary>
		/// Zero when NrWierszaFa is missing or not a number.
		/// </summary>
		public int LINE_NO { get; set; }
		public string? NAME { get; set; }
		public string? UNIT { get; set; }
		public decimal QUANTITY { get; set; }
		public decimal UNIT_PRICE_NET { get; set; }
		public decimal NET_VALUE { get; set; }
		public string? VAT_RATE { get; set; }
	}
}
