/*
 * A plain entity class with data-annotation attributes and no logic of its own. The Parent and
 * Children properties let rows link to each other as a tree, and ID_PARENT is nullable, so a row
 * may carry no parent id. AccYear references an FI_LATA_OBRACHUNKOWE row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelbeLor.FModels
{
	public class FI_PLAN_KONT
	{
		/// <summary>
		/// The database never generates ID, so the code that inserts a row must set it. An unset ID
		/// would be sent as 0.
		/// </summary>
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
		public int ID_ROKU { get; set; }
		public int? ID_PARENT { get; set; }
		public int CZY_MA_PODRZ { get; set; }
		public string NUMER { get; set; }
		public string NAZWA { get; set; }
		public string TYP_SALDA { get; set; }
		public string RODZAJ { get; set; }
		public int CZY_ROZR { get; set; }
		public int VAT_NETTO { get; set; }
		public string WALUTA { get; set; }
		public int? ID_ZEST_WN { get; set; }
		public int? ID_ZEST_MA { get; set; }
		public int CZY_BLOKADA { get; set; }
		public int? ID_DEF_KART { get; set; }
		public int? TYP_KART { get; set; }
		public int? ID_POZ_KART { get; set; }
		public DateTime C_DATE { get; set; }
		public DateTime? M_DATE { get; set; }
		public string C_IDENT { get; set; }
		public string M_IDENT { get; set; }
		public int? PODTYP_KART { get; set; }
		public int AUTO_KART { get; set; }
		public string GUID { get; set; }
		public string NUMER_IMPORT { get; set; }
		public string ZNACZNIK_JPK { get; set; }
		public string ZNACZNIK_DODATKOWY_JPK { get; set; }
		public FI_PLAN_KONT Parent { get; set; }
		public FI_LATA_OBRACHUNKOWE AccYear { get; set; } = null;
		/// <summary>
		/// Children starts as an empty list, so a new object can take children or be looped over
		/// without a null check.
		/// </summary>
		public ICollection<FI_PLAN_KONT> Children { get; set; } = new List<FI_PLAN_KONT>();
	}
}
