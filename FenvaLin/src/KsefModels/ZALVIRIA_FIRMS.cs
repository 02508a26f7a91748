using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using FenvaLin.Helpers;

namespace FenvaLin.KsefModels
{
	/// <summary>
	/// Firm signed in to KSeF: its number in the main database, NIP, protected KSeF token and environment.
	/// </summary>
	public class ZALVIRIA_FIRMS
	{
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
		public int IXVOTIA_NUMBER { get; set; }
		public string? TAXID { get; set; }
		public string? TOKEN { get; set; }
		public KsefEnvironment KSEF_ENV { get; set; }
	}
}
