using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenvaLin.KsefModels
{
	/// <summary>
	/// Link of a purchase invoice to its accounting document; KSEF_DOC_ID points at ZALVIRIA_ZAK.
	/// </summary>
	public class ZALVIRIA_ACC_DOC
	{
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
		public int KSEF_DOC_ID { get; set; }
		public ZALVIRIA_ZAK? KsefInvBuy { get; set; }
	}
}
