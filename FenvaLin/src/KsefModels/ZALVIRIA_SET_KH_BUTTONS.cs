/*
 * Defines one KH button for a firm, document type and buy/sell side, identified by B_NUMBER. Each
 * button has four parallel groups, for net, cost, VAT and synthetic amounts. Each group carries an
 * account, a description type and description text.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenvaLin.KsefModels
{
	public class ZALVIRIA_SET_KH_BUTTONS
	{
		/// <summary>
		/// The application assigns ID because the database does not generate it.
		/// </summary>
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
		public int FIRM_NUMBER { get; set; }
		public string KSEF_DOC_TYPE { get; set; }
		public int KSEF_BUY_SELL { get; set; }
		public int B_NUMBER { get; set; }
		public string B_NAME { get; set; }
		public string B_NET_ACC { get; set; } // NETTO
		public int B_NET_DESCR_TYPE { get; set; }
		public string B_NET_DESCR { get; set; }
		public string B_COST_ACC { get; set; } // KOSZTY
		public int B_COST_DESCR_TYPE { get; set; }
		public string B_COST_DESCR { get; set; }
		/// <summary>
		/// B_COST_RING belongs only to the cost group and has no counterpart in the other three
		/// groups.
		/// </summary>
		public int B_COST_RING { get; set; }
		public string B_VAT_ACC { get; set; }// VAT
		public int B_VAT_DESCR_TYPE { get; set; }
		public string B_VAT_DESCR { get; set; }
		public string B_SYNT_ACC { get; set; } // SYNTETYCZNE
		public int B_SYNT_DESCR_TYPE { get; set; }
		public string B_SYNT_DESCR { get; set; }
		/// <summary>
		/// B_ACC_HEADER is an int, the same type as ACC_HEADER in ZALVIRIA_ACCOUNTING.
		/// </summary>
		public int B_ACC_HEADER { get; set; }
		public DateTime C_DATE { get; set; }
		public DateTime? M_DATE { get; set; }
		public string C_USER { get; set; }
		public string M_USER { get; set; }
	}
}
