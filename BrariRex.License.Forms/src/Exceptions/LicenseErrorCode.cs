/*
 * Numeric codes for license failures: 1000 to 1033 cover locating and parsing the file, 2001 to
 * 2006 cover checks on its content, and 9999 is the catch-all.
 */
namespace BrariRex.License.Forms.Exceptions
{
	internal static class LicenseErrorCode
	{
		/// <summary>
		/// These are plain static int fields, so they pass straight into InvalidLicenseException as
		/// its error code.
		/// </summary>
		internal static int FileNotFound = 1000;
		internal static int MultipleFiles = 1011;
		internal static int FileCorrupted_Empty = 1031;
		internal static int FileCorrupted_NoSeparator = 1032;
		internal static int FileCorrupted_SplitLength = 1033;
		internal static int InvalidSignature = 2001;
		internal static int InvalidMachine = 2002;
		internal static int InvalidProduct = 2003;
		internal static int InvalidVersion = 2004;
		internal static int InvalidType = 2005;
		internal static int LicenseExpired = 2006;
		internal static int UnknownError = 9999;
	}
}
