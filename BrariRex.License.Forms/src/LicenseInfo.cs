/*
 * Holds readable license details: an empty default of type None expiring today, or values taken
 * from a parsed license file.
 */
using BrariRex.License.Forms.Data;
using System;

namespace BrariRex.License.Forms
{
    public class LicenseInfo
    {
        public string Owner { get; private set; }

        public string Application { get; private set; }

        public DateTime ExpiryDate { get; private set; }

        public LicenseType Type { get; private set; }

        public LicenseInfo()
        {
            ExpiryDate = DateTime.Today;
            Type = LicenseType.None;
        }

        internal LicenseInfo(LicenseFile file)
        {
            // Client id "42" and name "X" give owner "42 X"; the application text joins name and
            // version the same way.
            Owner = $"{file.ClientId} {file.ClientName}";
            Application = $"{file.Application} {file.Version}";
            // Enum.Parse throws if the file's type text names no LicenseType member.
            Type = (LicenseType)Enum.Parse(typeof(LicenseType), file.Type);
            ExpiryDate = file.ExpiryDate;
        }
    }
}
