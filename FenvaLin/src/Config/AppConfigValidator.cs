/*
 * Rejects AppConfig when Host, DbLocation, DbUser or DbPassword is null, empty or whitespace,
 * checking them in that order and returning only the first failing field's message. The options
 * name argument is not used.
 */
using Microsoft.Extensions.Options;

namespace FenvaLin.Config;

internal sealed class AppConfigValidator : IValidateOptions<AppConfig>
{
    public ValidateOptionsResult Validate(string? name, AppConfig options)
    {
        if (string.IsNullOrWhiteSpace(options.Host))
            return ValidateOptionsResult.Fail("Pole ServerName jest wymagane.");
        if (string.IsNullOrWhiteSpace(options.DbLocation))
            return ValidateOptionsResult.Fail("Pole DbLocation jest wymagane.");
        if (string.IsNullOrWhiteSpace(options.DbUser))
            return ValidateOptionsResult.Fail("Pole DbUser jest wymagane.");
        if (string.IsNullOrWhiteSpace(options.DbPassword))
            return ValidateOptionsResult.Fail("Pole DbPassword jest wymagane.");
        return ValidateOptionsResult.Success;
    }
}
