/*
 * Extension methods that find the license manager a form's designer container holds under the name
 * licenseManager and start it on that form.
 */
using BrariRex.License.Forms;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace BrariRex.License.Forms
{
    public static class LicenseManagerExtensions
    {
        public static Form InitLicenseManager(this Form form)
        {
            // Reads the form's private components field by reflection; the form must have such a
            // field, and a null container or a missing manager throws.
            var fi = form.GetType().GetField("components", BindingFlags.Instance | BindingFlags.NonPublic);

            var components = (IContainer)fi.GetValue(form);
            if (components == null)
                throw new ArgumentNullException("Container", "Form component container is null");

            if (!components.TryGetLicenseManager(out var lm))
                throw new ArgumentOutOfRangeException("Components", "Form component container doesn't contain license manager");

            lm.Initialize(form);
            return form;
        }

        public static ILicenseManager GetLicenseManager(this IContainer container)
        {
            return (ILicenseManager)container.Components["licenseManager"];
        }

        public static bool TryGetLicenseManager(this IContainer container, out ILicenseManager licenseManager)
        {
            // The as cast gives false both when nothing has that name and when the component is
            // not an ILicenseManager.
            licenseManager = container.Components["licenseManager"] as ILicenseManager;
            return licenseManager != null;
        }
    }
}
