/*
 * Data contract for a license request, naming the client, host, application and version with a
 * machine fingerprint and the request date, in the same contract namespace as LicenseFile.
 */
using System;
using System.Runtime.Serialization;

namespace BrariRex.License.Forms.Data
{
	[DataContract(Namespace = "BrariRex.License.Data")]
	internal class LicenseRequest
	{
		[DataMember]
		public string RequestId { get; set; }
		[DataMember]
		public string ClientName { get; set; }
		[DataMember]
		public string ClientId { get; set; }
		[DataMember]
		public string Hostname { get; set; }
		[DataMember]
		public string Application { get; set; }
		[DataMember]
		public string Version { get; set; }
		[DataMember]
		public DateTime RequestDate { get; set; }
		[DataMember]
		public string Fingerprint { get; set; }
	}
}
