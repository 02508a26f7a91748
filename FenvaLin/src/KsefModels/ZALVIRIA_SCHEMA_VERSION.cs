/*
 * A keyed row with only an ID, which the application assigns, since the database generates none.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenvaLin.KsefModels
{
	/// <summary>
	/// Schema version row.
	/// </summary>
	public class ZALVIRIA_SCHEMA_VERSION
	{
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
	}
}
