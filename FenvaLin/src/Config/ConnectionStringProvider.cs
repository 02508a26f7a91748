/*
 * Builds Firebird connection strings for the main, KSeF and per-firm database files. Each member
 * turns DbLocation, which may be a folder or a full .fdb file, into a file path and passes it to
 * BuildConnectionString. That method adds the credentials, host, port and fixed pool and dialect
 * settings. A DbLocation containing '/' is treated as Linux style, with '/' separators and
 * lower-case .fdb names.
 */
using Microsoft.Extensions.Options;

namespace FenvaLin.Config;

public sealed class ConnectionStringProvider : IConnectionStringProvider
{
    private readonly IOptionsMonitor<AppConfig> _options;

    public ConnectionStringProvider(IOptionsMonitor<AppConfig> options)
    {
        _options = options;
    }

    /// <summary>
    /// CurrentValue is read anew on every access, so a reloaded configuration is used by the next
    /// connection string built.
    /// </summary>
    private AppConfig Cfg => _options.CurrentValue;

    // ścieżki do bazy FB – wyznaczane z DbLocation
    public string ConnectionStringIxvotia3000 => BuildConnectionString(
        ResolveDbPath(Cfg.DbLocation, GetDbFileName("IXVOTIA3000")));

    public string ConnectionStringKsef => BuildConnectionString(
        ResolveDbPath(Cfg.DbLocation, GetDbFileName("KSEF_SR")));

    public string GetFConnectionStringForFirm(int firmId)
    {
        var loc = NormalizeBasePath(Cfg.DbLocation);
        var isLinux = loc.Contains('/');

        // Firm numbers are zero-padded to five digits, so firm 12 on a Linux path gives
        // F00012.fdb. A firm number of zero or less falls back to the main database file name.
        var fileName = firmId > 0
            ? $"F{firmId:00000}" + (isLinux ? ".fdb" : ".FDB")
            : (isLinux ? "Ixvotia3000.fdb" : "IXVOTIA3000.FDB");

        // A full .fdb path names the main database file; the firm files lie in its folder.
        var dbFull = firmId > 0 && loc.EndsWith(".fdb", StringComparison.OrdinalIgnoreCase)
            ? CombineSmart(loc[..loc.LastIndexOfAny(['/', '\\'])], fileName)
            : ResolveDbPath(loc, fileName);

        // For example, DbLocation /data/db/Ixvotia3000.fdb with firm 12 is cut back to /data/db
        // and yields /data/db/F00012.fdb. A folder such as C:\DB gives C:\DB\F00012.FDB.
        return BuildConnectionString(dbFull);
    }

    private string GetDbFileName(string baseName)
    {
        // jeśli na Linux używasz małych liter:
        var isLinux = NormalizeBasePath(Cfg.DbLocation).Contains('/');
        // The Linux form keeps the first letter upper and lowers the rest, e.g. IXVOTIA3000 becomes
        // Ixvotia3000.fdb.
        if (!isLinux)
            return $"{baseName}.FDB";
        var name = string.IsNullOrWhiteSpace(baseName)
            ? baseName
            : $"{char.ToUpperInvariant(baseName[0])}{baseName[1..].ToLowerInvariant()}";
        return $"{name}.fdb";
    }


    /// <summary>
    /// The configured Port, or 3050 when none is set.
    /// </summary>
    private string BuildConnectionString(string databasePath)
    {
        // Użycie FirebirdSql.Data.FirebirdClient
        return $"User={Cfg.DbUser};" +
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

    private static string NormalizeBasePath(string path) => path.TrimEnd('\\', '/');

    private static string CombineSmart(string baseLoc, string fileName)
    {
        var sep = baseLoc.Contains('/') ? "/" : "\\";
        return baseLoc + sep + fileName;
    }

    /// <summary>
    /// A DbLocation ending in .fdb, in any letter case, is taken as the file itself and
    /// expectedFileName is ignored. Otherwise the name is appended using the path's own separator.
    /// </summary>
    private static string ResolveDbPath(string dbLocationOrFile, string expectedFileName)
    {
        var path = NormalizeBasePath(dbLocationOrFile);
        if (path.EndsWith(".fdb", StringComparison.OrdinalIgnoreCase))
            return path; // już wskazuje na plik
        var sep = path.Contains('/') ? "/" : "\\";
        return $"{path}{sep}{expectedFileName}";
    }
}
