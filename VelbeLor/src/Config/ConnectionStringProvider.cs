using System;

namespace VelbeLor.Config
{
    public sealed class ConnectionStringProvider : IConnectionStringProvider
    {
        private readonly AppConfig _cfg;

        public ConnectionStringProvider(AppConfig cfg)
        {
            // Fails at construction, so the builders can read settings without null checks on the
            // object itself.
            _cfg = cfg ?? throw new ArgumentNullException(nameof(cfg));
        }

        private AppConfig Cfg => _cfg;

        // .FDB / .fdb
        public string ConnectionStringIxvotia3000
            => BuildConnectionString(ResolveDbPath(Cfg.DbLocation!, GetDbFileName("IXVOTIA3000")));

        // .FDB / .fdb
        public string ConnectionStringKsef
            => BuildConnectionString(ResolveDbPath(Cfg.DbLocation!, GetDbFileName("KSEF_SR")));

        /// <summary>
        /// Complete connection string for selected firm
        /// </summary>
        /// <param name="firmId">Firm id for wchich database should be opend</param>
        public string GetFConnectionStringForFirm(int firmId)
        {
            // Trailing separators are removed so the joined path never has a doubled separator.
            var normalizedBase = NormalizeBasePath(Cfg.DbLocation!);
            // A forward slash anywhere marks the location as Linux style, which picks lowercase
            // extensions and mixed-case names.
            bool isLinux = normalizedBase.Contains('/');

            // Firm 7 gives F00007.FDB on Windows or F00007.fdb on Linux; zero or negative ids fall
            // back to the main database.
            string fileName = (firmId > 0 ? $"F{firmId:00000}" : (isLinux ? "Ixvotia3000" : "IXVOTIA3000"))
                              + (isLinux ? ".fdb" : ".FDB");

            // A full .fdb path names the main database file; the firm files lie in its folder.
            var fullFilePath = firmId > 0 && normalizedBase.EndsWith(".fdb", StringComparison.OrdinalIgnoreCase)
                ? CombineSmart(normalizedBase[..normalizedBase.LastIndexOfAny(['/', '\\'])], fileName)
                : ResolveDbPath(normalizedBase, fileName);

            return BuildConnectionString(fullFilePath);
        }

        private string GetDbFileName(string baseName)
        {
            var normalizedBase = NormalizeBasePath(Cfg.DbLocation!);

            bool isLinux = normalizedBase.Contains('/');

            if (!isLinux)
                return baseName + ".FDB";

            // On Linux "KSEF_SR" becomes "Ksef_sr.fdb"; the first letter is upper case and the
            // rest lower case.
            string proper = !string.IsNullOrWhiteSpace(baseName)
                ? char.ToUpperInvariant(baseName[0]) + baseName[1..].ToLowerInvariant()
                : baseName;

            return proper + ".fdb";
        }

        private string BuildConnectionString(string databasePath)
        {
            // The configured Port, or 3050 when none is set; values are inserted unescaped, so a
            // semicolon in the password splits the key.
            return
                $"User={Cfg.DbUser};" +
                $"Password={Cfg.DbPassword};" +
                $"Database={Cfg.DbHost}:{databasePath};" +
                $"DataSource={Cfg.DbHost};" +
                $"Port={(string.IsNullOrWhiteSpace(Cfg.Port) ? "3050" : Cfg.Port)};" +
                $"Dialect=3;" +
                $"Charset=UTF8;" +
                $"Role=;" +
                $"Connection lifetime=15;" +
                $"Pooling=true;" +
                $"MinPoolSize=0;" +
                $"MaxPoolSize=50;" +
                $"Packet Size=8192;" +
                $"ServerType=0";
        }

        private static string NormalizeBasePath(string path)
            => path.TrimEnd('\\', '/');

        private static string CombineSmart(string baseLoc, string fileName)
        {
            var sep = baseLoc.Contains('/') ? "/" : "\\";
            return baseLoc + sep + fileName;
        }

        /// <summary>
        /// Returns the database file path as given, or combines the location with the expected file name using the path's separator
        /// </summary>

        private static string ResolveDbPath(string dbLocationOrFile, string expectedFileName)
        {
            var cleaned = NormalizeBasePath(dbLocationOrFile);

            // A location that already names an .fdb file is used as is, for either database
            // property.
            if (cleaned.EndsWith(".fdb", StringComparison.OrdinalIgnoreCase))
                return cleaned;

            var sep = cleaned.Contains('/') ? "/" : "\\";
            return cleaned + sep + expectedFileName;
        }
    }
}
