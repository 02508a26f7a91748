using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenvaLin.KsefModels
{
	/// <summary>
	/// User who may sign in with a certificate; the key password is stored protected like a firm's token.
	/// </summary>
	public class ZALVIRIA_USERS
	{
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
		public byte[]? CERT_CRT { get; set; }
		public byte[]? CERT_KEY { get; set; }
		public string? CERT_PSWD { get; set; }
	}
}
