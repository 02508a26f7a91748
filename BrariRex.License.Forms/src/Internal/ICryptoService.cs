/*
 * Abstracts encrypting an outgoing request and checking a signature, reporting the result as a
 * bool.
 */
namespace BrariRex.License.Forms.Internal
{
    internal interface ICryptoService
    {
        string EncryptRequest(string request);
        bool VerifySignature(string data, string signature);
    }
}
