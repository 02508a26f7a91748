/*
 * Data contract for a license file's content: client, application, version, type, host and machine
 * fingerprint, plus an expiry date, all serialized under a contract namespace shared with
 * LicenseRequest.
 */
using System;
using System.Runtime.Serialization;

namespace BrariRex.License.Forms.Data
{
	/// <summary>
	/// Changing this namespace changes the serialized element namespace, so data written under the
	/// old one no longer matches.
	/// </summary>
	[DataContract(Namespace = "BrariRex.License.Data")]
	internal class LicenseFile
	{
		[DataMember]
		public string RequestId { get; set; }
		[DataMember]
		public string ClientName { get; set; }
		[DataMember]
		public string ClientId { get; set; }
		[DataMember]
		public string Application { get; set; }
		[DataMember]
		public string Version { get; set; }
		[DataMember]
		public string Type { get; set; }
		[DataMember]
		public string Hostname { get; set; }
		[DataMember]
		public string Fingerprint { get; set; }
		[DataMember]
		public DateTime ExpiryDate { get; set; }
	}
}
