namespace VelbeLor.Config
{
    /// <summary>
    /// Settings for building Firebird connection strings; Host is not read by
    /// ConnectionStringProvider.
    /// </summary>
    public sealed class AppConfig
    {
        public string? Host { get; set; }
        public string? DbHost { get; set; }
        public string? DbLocation { get; set; }
        public string? DbUser { get; set; }
        public string? DbPassword { get; set; }
        public string? Port { get; set; }
    }
}
