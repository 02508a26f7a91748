/*
 * Supplies a fingerprint string and a name for the machine.
 */
namespace BrariRex.License.Forms.Internal
{
    internal interface IMachineFingerprint
    {
        string GenerateFingerprint();
        string GetName();
    }
}
