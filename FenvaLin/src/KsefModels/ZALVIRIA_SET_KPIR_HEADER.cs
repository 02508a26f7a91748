/*
 * Holds only a key; ID is assigned by the application, not generated by the database.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenvaLin.KsefModels
{
	/// <summary>
	/// KPIR posting header row.
	/// </summary>
	public class ZALVIRIA_SET_KPIR_HEADER
	{
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
	}
}
