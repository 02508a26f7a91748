/*
 * License kinds backed by int values, with None as the zero default.
 */
namespace BrariRex.License.Forms
{
    public enum LicenseType : int
    {
        None = 0,
        Trial = 1,
        Indefinite = 2
    }
}
