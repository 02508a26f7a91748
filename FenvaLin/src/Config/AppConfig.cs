namespace FenvaLin.Config;

/// <summary>
/// Strongly-typed konfiguracja aplikacji wczytywana z appsettings.json
/// </summary>
public sealed class AppConfig
{
    /// <summary>
    /// Nazwa serwera.
    /// </summary>
    public string? Host { get; set; }  
    /// <summary>
    /// Host used in both the Database prefix and DataSource of every connection string.
    /// </summary>
    public string? DbHost { get; set; }
    /// <summary>
    /// Either a folder or a full .fdb path; a '/' in it switches file naming to the lowercase Linux
    /// form.
    /// </summary>
    public string? DbLocation { get; set; }

    /// <summary>
    /// Użytkownik bazy.
    /// </summary>
    public string? DbUser { get; set; }
    public string? DbPassword { get; set; }

    /// <summary>
    /// Port do bazy 3050
    /// </summary>
    public string? Port { get; set; }
}
