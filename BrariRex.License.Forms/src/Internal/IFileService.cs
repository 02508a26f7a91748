/*
 * Reads the license file, splits its content into body and signature, and saves request files.
 */
namespace BrariRex.License.Forms.Internal
{
    internal interface IFileService
    {
        string GetLicenseFile();
        void ExtractData(string content, out string body, out string signature);
        void SaveRequest(string filename, string body);
    }
}
