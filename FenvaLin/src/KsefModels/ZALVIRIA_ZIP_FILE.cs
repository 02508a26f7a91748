/*
 * Records one archive file on disk, with its path, name, size, subject type and the firm it
 * belongs to, plus export, creation and import times.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenvaLin.KsefModels
{
	/// <summary>
	/// Exported KSeF archive on disk; IMPORTED = 0 until its invoices are imported.
	/// </summary>
	public class ZALVIRIA_ZIP_FILE
	{
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
		public int FIRM_ID { get; set; }
		public int FIRM_NUMBER { get; set; }
		public string? FILE_PATH { get; set; }
		public string? FILE_NAME { get; set; }
		public int FILE_SIZE { get; set; }
		public int SUBJECT_TYPE { get; set; }
		public DateTime EXPORT_DATE { get; set; }
		public DateTime CREATE_DATE { get; set; }
		public int IMPORTED { get; set; }
		public DateTime? IMPORT_DATE { get; set; }
		/// <summary>
		/// Ties ZalviRiaFirms to FIRM_ID, so FIRM_ID holds a ZALVIRIA_FIRMS.ID; FIRM_NUMBER is an
		/// unrelated plain value.
		/// </summary>
		[ForeignKey("FIRM_ID")]
		public virtual ZALVIRIA_FIRMS? ZalviRiaFirms { get; set; }
	}
}
