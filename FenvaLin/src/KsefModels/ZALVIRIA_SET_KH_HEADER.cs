/*
 * Holds KH header settings for a firm, document type and buy/sell side: document status and code,
 * date options, VAT register, and settlement with its description. ID is assigned by the
 * application.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenvaLin.KsefModels
{
	public class ZALVIRIA_SET_KH_HEADER
	{
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
		public int FIRM_NUMBER { get; set; }
		public string KSEF_DOC_TYPE { get; set; }
		public int KSEF_BUY_SELL { get; set; }
		public int ACC_DOC_STATUS { get; set; }
		public string ACC_DOC_CODE { get; set; }
		public int ACC_DOC_CODE_ID { get; set; }
		/// <summary>
		/// These are required ints here, unlike the nullable ACC_DATE and VAT_DATE in
		/// ZALVIRIA_ACCOUNTING_SET.
		/// </summary>
		public int ACC_DATE { get; set; }
		public int VAT_DATE { get; set; }
		public int VAT_REGISTER { get; set; }
		public int SETTLEMENT { get; set; }
		/// <summary>
		/// The settlement description uses the same type-plus-text pair as the description fields
		/// in the button rows.
		/// </summary>
		public int STL_DESCR_TYPE { get; set; }
		public string STL_DESCRIPTION { get; set; }
		public DateTime C_DATE { get; set; }
		public DateTime? M_DATE { get; set; }
		public string C_USER { get; set; }
		public string M_USER { get; set; }
	}
}
