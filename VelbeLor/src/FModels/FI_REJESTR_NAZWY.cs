/*
 * A plain entity with an application-assigned integer key and two text columns, TYP and NAZWA.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelbeLor.FModels
{
	public class FI_REJESTR_NAZWY
	{
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get;set; }
		public string TYP { get;set; }
		public string NAZWA { get;set; }
	}
}
