using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenvaLin.KsefModels
{
	/// <summary>
	/// User settings row.
	/// </summary>
	public class ZALVIRIA_USER_SET
	{
		/// <summary>
		/// The database never generates ID, so it must be set before insert.
		/// </summary>
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
	}
}
