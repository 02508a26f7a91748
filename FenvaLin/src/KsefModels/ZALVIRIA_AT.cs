using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenvaLin.KsefModels
{
	/// <summary>
	/// Access token of one firm and user pair, reused until VALID_UNTIL (UTC).
	/// </summary>
	public class ZALVIRIA_AT
	{
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
		public int FIRM_ID { get; set; }
		public int USER_ID { get; set; }
		public string ACCESS_TOKEN { get; set; }
		public DateTime VALID_UNTIL { get; set; }
	}
}
