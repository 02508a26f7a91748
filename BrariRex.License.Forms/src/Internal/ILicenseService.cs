/*
 * Builds request text from client details, checks a body against its signature, validates it, and
 * turns it into LicenseInfo.
 */
using BrariRex.License.Forms;

namespace BrariRex.License.Forms.Internal
{
	internal interface ILicenseService
	{
		string CreateRequest(string clientId, string clientName);
		void CheckIntegrity(string data, string signature);
		void Validate(string data);
		LicenseInfo GetLicenseInfo(string data);
	}
}
