namespace KsefConnect.Dto;

/// <summary>
/// An access token and the UTC time it expires.
/// </summary>
public sealed record KsefAccessTokenResult(string AccessToken, DateTime ValidUntilUtc);

/// <summary>
/// Access and refresh tokens of one sign-in with their expiry times.
/// </summary>
public sealed record TokenResult(string AccessToken, DateTime AtValidUntilUtc, string RefreshToken, DateTime RtValidUntilUtc);

/// <summary>
/// Invoices imported from one ZIP, and those skipped because the firm already has them.
/// </summary>
public sealed record KsefImportResult(int ImportedCount, int SkippedCount);
