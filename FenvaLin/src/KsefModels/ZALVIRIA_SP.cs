/*
 * Holds one sales invoice header: decimal amounts, the invoice and KSeF numbers and dates, and the
 * firm number; its items point back here through ZALVIRIA_SPPOZ.INVOICE_ID.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenvaLin.KsefModels
{
	/// <summary>
	/// Sales invoice imported from KSeF; the counterparty is the buyer (Podmiot2).
	/// </summary>
	public class ZALVIRIA_SP
	{
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
		public string? INVOICE_NUMBER { get; set; }
		public DateTime ISSUE_DATE { get; set; }
		public string? CONTRACTOR_NIP { get; set; }
		public string? CONTRACTOR_NAME { get; set; }
		public string? CURRENCY { get; set; }
		public decimal NET_AMOUNT { get; set; }
		public decimal VAT_AMOUNT { get; set; }
		public decimal GROSS_AMOUNT { get; set; }
		/// <summary>
		/// The FA(3) header mapper does not fill FIRM_NUMBER or the fields below it, so they keep
		/// their defaults there.
		/// </summary>
		public int FIRM_NUMBER { get; set; }
		public string? KSEF_NUMBER { get; set; }
		public DateTime KSEF_DATE { get; set; }
		public int ROK { get; set; }
		public int MIESIAC { get; set; }
	}
}
