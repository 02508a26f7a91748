/*
 * A bare keyed row; the application supplies ID, because the database generates no key value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenvaLin.KsefModels
{
	/// <summary>
	/// Description row.
	/// </summary>
	public class ZALVIRIA_DESCRIPTION
	{
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
	}
}
