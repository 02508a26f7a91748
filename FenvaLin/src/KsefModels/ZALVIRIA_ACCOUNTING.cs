/*
 * Stores the accounting assignment of one ZALVIRIA_ZAK document: its account, cost name, button
 * and header numbers, and dates. The row is linked one-to-one through KSEF_DOC_ID.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenvaLin.KsefModels
{
	public class ZALVIRIA_ACCOUNTING
	{
		/// <summary>
		/// The database never generates ID, so the caller must set a unique value before inserting,
		/// or 0 is written.
		/// </summary>
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
		public int FIRM_NUMBER { get; set; }
		/// <summary>
		/// Foreign key to ZALVIRIA_ZAK, set up as unique one-to-one in KsefDbContext.
		/// </summary>
		public int KSEF_DOC_ID { get; set; }
		public int? ACC_DOC_CODE_ID { get; set; }
		public string ACC_DOC_CODE { get; set; }
		public DateTime? ACCOUNT_DATE { get; set; }
		public string ACCOUNT { get; set; } = string.Empty;
		public string COST_NAME { get; set; } = string.Empty;
		public int BTN_NUMBER { get; set; }
		public int ACC_HEADER { get; set; }
		public DateTime C_DATE { get; set; }
		public DateTime? M_DATE { get; set; }
		/// <summary>
		/// This stays null until the related ZAK is loaded, for example with Include, or is
		/// attached to the same context.
		/// </summary>
		public ZALVIRIA_ZAK? Document { get; set; }

	}
}
