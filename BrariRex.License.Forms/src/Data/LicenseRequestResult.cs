/*
 * Pairs a request identifier with a request body string, without data-contract attributes.
 */
namespace BrariRex.License.Forms.Data
{
    public class LicenseRequestResult
    {
        public string RequestId { get; set; }
        public string Body { get; set; }
    }
}
