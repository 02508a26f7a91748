using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenvaLin.KsefModels
{
	/// <summary>
	/// Global settings; FILE_PATH is the folder that exported archives are written under.
	/// </summary>
	public class ZALVIRIA_SETTINGS
	{
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
		public string? FILE_PATH { get; set; }
	}
}
