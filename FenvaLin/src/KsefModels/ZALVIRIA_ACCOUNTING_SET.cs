/*
 * Holds one firm's accounting settings: KPIR and KH accounts, five button values for each mode,
 * document code and status, and settlement and description options. Almost every column is
 * nullable, so an unset option is stored as NULL. The exceptions are ID, FIRM_NUMBER and NO_VAT.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenvaLin.KsefModels
{
	public class ZALVIRIA_ACCOUNTING_SET
	{
		/// <summary>
		/// ID is not database-generated, so the application must assign it.
		/// </summary>
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
		public int FIRM_NUMBER { get; set; }

		public int? ACCOUNT_KPIR { get; set; }
		public int? ACCOUNT_KH { get; set; }
		/// <summary>
		/// The five KPIR buttons are ints, while the five KH buttons below are strings.
		/// </summary>
		public int? BTN1_KPIR { get; set; }
		public int? BTN2_KPIR { get; set; }
		public int? BTN3_KPIR { get; set; }
		public int? BTN4_KPIR { get; set; }
		public int? BTN5_KPIR { get; set; }
		public string? BTN1_KH { get; set; }
		public string? BTN2_KH { get; set; }
		public string? BTN3_KH { get; set; }
		public string? BTN4_KH { get; set; }
		public string? BTN5_KH { get; set; }
		public string? VAT_ACC_KH { get; set; }
		public string? SINTETIC_CUST_KH { get; set; }
		public int? SETTLEMENT { get; set; }
		/// <summary>
		/// ACC_DATE and VAT_DATE are ints, not DateTime values like C_DATE and M_DATE.
		/// </summary>
		public int? ACC_DATE { get; set; }
		public string? ACC_DOC_CODE { get; set; }
		public int? ACC_DOC_CODE_ID { get; set; }
		public string? DECREE_DESCR { get; set; }
		public string? SETTLEMENT_DESCR { get; set; }
		public int? ACC_DOC_STATUS { get; set; }
		public int? VAT_DATE { get; set; }
		/// <summary>
		/// NO_VAT is the only required int besides the keys, so a new instance writes 0 unless it
		/// is set.
		/// </summary>
		public int NO_VAT { get; set; }
		public string? COST_CLOSE_ACC { get; set; }
		public DateTime? C_DATE { get; set; }
		public DateTime? M_DATE { get; set; }
	}
}
