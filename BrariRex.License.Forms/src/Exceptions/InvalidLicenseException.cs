/*
 * Exception that carries a numeric license error code beside its message and an optional inner
 * exception.
 */
using System;

namespace BrariRex.License.Forms.Exceptions
{
	public class InvalidLicenseException : ApplicationException
	{
		public int ErrorCode { get; private set; }

		public InvalidLicenseException(int errorCode, string message, Exception innerException = null) : base(message, innerException)
		{
			this.ErrorCode = errorCode;
		}

		public override string ToString()
		{
			// The Polish prefix reads "Error code:", and the message follows on a new line.
			return String.Format("Kod błędu: {0} {1}{2}", this.ErrorCode, Environment.NewLine, this.Message);
		}
	}
}
