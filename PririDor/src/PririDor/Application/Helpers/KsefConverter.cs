/*
 * Static helpers that turn raw KSeF text fields into NIP digits, dates, decimals and integers, all
 * read with the invariant culture.
 */
using System.Globalization;

namespace PririDor.Application.Helpers;

public class KsefConverter
{
    /// <summary>
    /// Keeps only digits, so "PL 123-456" becomes "123456"; blank input gives an empty string.
    /// </summary>
    public static string NormalizeNip(string nip)
    {
        if (string.IsNullOrWhiteSpace(nip))
            return string.Empty;

        return new string(nip.Where(char.IsDigit).ToArray());
    }

    /// <summary>
    /// Blank input throws; a value without an offset is read as UTC and returned converted to local
    /// time.
    /// </summary>
    public static DateTime ParseDateRequired(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
            throw new Exception("Pole daty w KSeF jest wymagane, a nie wystąpiło.");

        return DateTime.Parse(value, CultureInfo.InvariantCulture,
                              DateTimeStyles.AssumeUniversal);
    }

    public static DateTime? ParseDateOptional(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return null;

        return DateTime.Parse(value, CultureInfo.InvariantCulture,
                              DateTimeStyles.AssumeUniversal);
    }

    /// <summary>
    /// Blank gives 0 rather than null, so a missing amount reads the same as zero.
    /// </summary>
    public static decimal ParseDecimal(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return 0;

        return decimal.Parse(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Null or unparseable text gives null; NumberStyles.Any also accepts forms such as "1,000" or
    /// "3.0".
    /// </summary>
    public static int? ParseIntOrNull(string value)
    {
        if (int.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out int result))
            return result;

        return null;
    }
}
