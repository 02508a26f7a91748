/*
 * Defines one KPIR button for a firm, document type and buy/sell side. It has a single position
 * with a description type and text, not the four account groups of a KH button. ID is assigned by
 * the application.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenvaLin.KsefModels
{
	public class ZALVIRIA_SET_KPIR_BUTTONS
	{
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
		public int FIRM_NUMBER { get; set; }
		public string KSEF_DOC_TYPE { get; set; }
		public int KSEF_BUY_SELL { get; set; }
		public int B_NUMBER { get; set; }
		public string B_NAME { get; set; }
		public int B_POSITION { get; set; }
		public int B_POS_DESCR_TYPE { get; set; }
		public string B_POS_DESCR { get; set; }
		public int B_ACC_HEADER { get; set; }
		public DateTime C_DATE { get; set; }
		public DateTime? M_DATE { get; set; }
		public string C_USER { get; set; }
		public string M_USER { get; set; }
	}
}
