/*
 * Rewrites a string one char at a time for Windows-1250 output. Control characters other than CR,
 * LF and tab become the fallback, and table entries become ASCII spellings. Other encodable
 * characters stay, and the rest become the fallback.
 */
using System.Text;

public static class Win1250Sanitizer
{
    /// <summary>
    /// Checked before the encoding test, so letters Windows-1250 could hold, such as ü or ä, still
    /// become ASCII; ß grows to two characters.
    /// </summary>
    static readonly Dictionary<char, string> Replacements = new()
    {
        ['ü'] = "u",
        ['Ü'] = "U",
        ['ö'] = "o",
        ['Ö'] = "O",
        ['ä'] = "a",
        ['Ä'] = "A",
        ['å'] = "a",
        ['Å'] = "A",
        ['ß'] = "ss",
        ['æ'] = "ae",
        ['Æ'] = "AE",
        ['œ'] = "oe",
        ['Œ'] = "OE",
        ['Ø'] = "O",
        ['ø'] = "o"
    };

    /// <summary>
    /// Null or empty input comes back unchanged; fallback may be any string and is inserted as is.
    /// </summary>
    public static string SanitizeToWin1250(string input, string fallback = "?")
    {
        if (string.IsNullOrEmpty(input))
            return input;

        // The exception fallback makes an unencodable char throw, which CanEncode turns into
        // false.
        var win1250 = Encoding.GetEncoding(
            1250,
            EncoderFallback.ExceptionFallback,
            DecoderFallback.ExceptionFallback);

        var sb = new StringBuilder(input.Length);

        // Each half of a surrogate pair fails the check alone, so an emoji becomes two fallbacks.
        foreach (char ch in input)
        {
            // Kontrolne znaki usuń/zastąp
            if (char.IsControl(ch) && ch != '\r' && ch != '\n' && ch != '\t')
            {
                sb.Append(fallback);
                continue;
            }

            // Jawne podmiany 1:1 na ASCII
            if (Replacements.TryGetValue(ch, out var replacement))
            {
                sb.Append(replacement);
                continue;
            }

            // Sprawdź, czy znak da się zakodować do 1250
            if (CanEncode(win1250, ch))
                sb.Append(ch);
            else
                sb.Append(fallback);
        }

        return sb.ToString();
    }

    private static bool CanEncode(Encoding enc, char ch)
    {
        try
        {
            enc.GetBytes(new[] { ch });
            return true;
        }
        catch
        {
            return false;
        }
    }
}
