/*
 * Reads an assembly's simple name and version once at construction and returns them unchanged;
 * LicenseManager passes the host form's assembly, so these describe the application.
 */
using BrariRex.License.Forms.Internal;
using System;
using System.Reflection;

namespace BrariRex.License.Forms.Services
{
    internal class ProductInfoProvider : IProductInfoProvider
    {
        private readonly string _name;
        private readonly Version _version;

        public ProductInfoProvider(Assembly assembly)
        {
            if (assembly == null) throw new ArgumentNullException(nameof(assembly));

            _name = assembly.GetName().Name;
            _version = assembly.GetName().Version;
        }

        public string GetName() => _name;

        public Version GetVersion() => _version;
    }
}
