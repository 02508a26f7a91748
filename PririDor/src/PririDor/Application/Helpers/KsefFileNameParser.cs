/*
 * Takes a KSeF file name and returns a KsefFileNameInfo with the whole name, minus its extension,
 * as the number, and the date embedded in it.
 */
using PririDor.Contracts.KsefModelsDto;
using System.Globalization;
using System.Text.RegularExpressions;

namespace PririDor.Application.Helpers;

public sealed class KsefFileNameParser : IKsefFileNameParser
{
    /// <summary>
    /// The first run of exactly eight digits enclosed by hyphens is taken as the date.
    /// </summary>
    private static readonly Regex DateRegex = new(@"-(?<date>\d{8})-", RegexOptions.Compiled);

    public KsefFileNameInfo Parse(string fileName)
    {
        if (string.IsNullOrWhiteSpace(fileName))
            throw new ArgumentException("Nazwa pliku nie może być pusta.", nameof(fileName));

        // Directory and extension are dropped, so "a/1-20240115-X.xml" yields number
        // "1-20240115-X" and date 2024-01-15.
        var withoutExtension = Path.GetFileNameWithoutExtension(fileName);

        var match = DateRegex.Match(withoutExtension);
        if (!match.Success)
            throw new FormatException($"Nazwa pliku '{withoutExtension}' nie zawiera daty w formacie yyyymmdd.");

        var datePart = match.Groups["date"].Value;

        // Eight digits that form no real date, such as 20241399, make ParseExact throw
        // FormatException.
        var ksefDate = DateTime.ParseExact(
            datePart,
            "yyyyMMdd",
            CultureInfo.InvariantCulture);

        return new KsefFileNameInfo
        {
            KsefNumber = withoutExtension,
            KsefDate = ksefDate
        };
    }
}
