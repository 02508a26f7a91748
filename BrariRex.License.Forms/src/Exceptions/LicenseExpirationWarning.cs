/*
 * Exception reporting how many days remain before a license expires.
 */
using System;

namespace BrariRex.License.Forms.Exceptions
{
	public class LicenseExpirationWarning : ApplicationException
	{
		public int DaysLeft { get; private set; }

		public LicenseExpirationWarning(DateTime expiryDate)
		{
			// Whole days from today to expiry, truncated toward zero, so 5.9 days gives 5 and a
			// past date gives a negative count.
			this.DaysLeft = (expiryDate - DateTime.Today).Days;
		}

		public override string ToString()
		{
			return String.Format("UWAGA! Twoja licencja wygaśnie za {0} dni.", this.DaysLeft);
		}
	}
}
