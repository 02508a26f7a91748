/*
 * Supplies the product name and its version as a System.Version.
 */
using System;

namespace BrariRex.License.Forms.Internal
{
    internal interface IProductInfoProvider
    {
        string GetName();
        Version GetVersion();
    }
}
