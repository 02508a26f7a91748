/*
 * Describes one FI_REJESTR_VAT row as a plain entity with no logic. It refers to an
 * R3_ACCOUNT_DOCUMENTS record through ACCOUNT_DOC_ID and AccountDocument. It owns three
 * collections: FI_REJESTR_VAT_POZ amount lines and two kinds of link rows, FI_REJESTR_VAT_GTU_POW
 * and FI_REJESTR_VAT_PROCEDURY_POW. Each of those types holds a reference back to this type. The
 * application assigns the key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelbeLor.FModels
{
	public class FI_REJESTR_VAT
	{
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
		public int ACCOUNT_DOC_ID { get; set; }
		public string VAT_TYPE { get; set; }
		public string VAT_REGISTER { get; set; }
		public int VAT_COLUMN { get; set; }
		public int? VAT_REASON { get; set; }
		public int IMPORTED { get; set; }
		public int EDIT_TIME { get; set; }
		public string C_IDENT { get; set; }
		public string M_IDENT { get; set; }
		public DateTime C_DATE { get; set; }
		/// <summary>
		/// M_DATE is not nullable here, unlike in FI_REJESTR_VAT_POZ, so an unset value reads as
		/// DateTime.MinValue rather than null.
		/// </summary>
		public DateTime M_DATE { get; set; }
		public int? VAT_REGISTER_ID { get; set; }
		public string NAME_OF_SERVICE { get; set; }
		public DateTime? VAT_DATE { get; set; }
		public int WAITING { get; set; }
		public DateTime? RECEIVE_DATE { get; set; }
		public DateTime? SALE_DATE { get; set; }
		public int? TYP_DOWODU { get; set; }
		public decimal? SPRZEDAZ_BRUTTO_MARZA { get; set; }
		public decimal? ZAKUP_BRUTTO_MARZA { get; set; }
		public int? STATUS_WERYFIKACJI { get; set; }
		public int? ZRODLO_WERYFIKACJI { get; set; }
		public string IDENTYFIKATOR_WERYFIKACJI { get; set; }
		public DateTime? DATA_WERYFIKACJI { get; set; }
		public DateTime? TERMIN_PLATNOSCI { get; set; }
		public DateTime? DATA_DOKONANIA_ZAPLATY { get; set; }
		public R3_ACCOUNT_DOCUMENTS AccountDocument { get; set; } = null;
		/// <summary>
		/// The collections start empty on a new object, so lines and links can be added without
		/// creating the list first.
		/// </summary>
		public ICollection<FI_REJESTR_VAT_POZ> VatRegisterPos { get; set; } = new List<FI_REJESTR_VAT_POZ>();
		public ICollection<FI_REJESTR_VAT_GTU_POW> GtuConnect { get; set; } = new List<FI_REJESTR_VAT_GTU_POW>();
		public ICollection<FI_REJESTR_VAT_PROCEDURY_POW> ProcedureConnect { get; set; } = new List<FI_REJESTR_VAT_PROCEDURY_POW>();
	}
}
