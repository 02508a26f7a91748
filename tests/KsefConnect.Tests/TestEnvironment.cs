/*
 * Supplies the test settings from AppConfig__ environment variables, with local defaults. It also
 * provides a helper that runs single parameterised SQL statements against Firebird, a lookup of
 * the repository root, and a fixture that starts the KSeF server process. The fixture publishes
 * the server's address through KSEF_BASE_URL so the program under test reaches that server. Test
 * parallelization is disabled, because tests change shared environment variables and Console.Out.
 */
using System.Diagnostics;
using System.Net.Sockets;
using FenvaLin.Config;
using FirebirdSql.Data.FirebirdClient;
using Microsoft.Extensions.Options;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KsefConnect.Tests;

/// <summary>
/// The settings the program gets from its environment (AppConfig__DbPassword and the rest), and
/// plain SQL against the test databases.
/// </summary>
public static class TestEnvironment
{
    public static AppConfig Config { get; } = new()
    {
        Host = Environment.GetEnvironmentVariable("AppConfig__Host") ?? "localhost",
        DbHost = Environment.GetEnvironmentVariable("AppConfig__DbHost") ?? "localhost",
        DbLocation = Environment.GetEnvironmentVariable("AppConfig__DbLocation") ?? "/var/lib/firebird/3.0/data",
        DbUser = Environment.GetEnvironmentVariable("AppConfig__DbUser") ?? "SYSDBA",
        DbPassword = Environment.GetEnvironmentVariable("AppConfig__DbPassword")
    };

    public static ConnectionStringProvider Connections { get; } =
        new(new StaticOptionsMonitor<AppConfig>(Config));

    /// <summary>
    /// Null values are bound as DBNull. The result is the first column of the first row, as
    /// ExecuteScalarAsync returns it.
    /// </summary>
    public static async Task<object?> SqlAsync(string connectionString, string sql, params object?[] values)
    {
        await using var connection = new FbConnection(connectionString);
        await connection.OpenAsync();
        await using var command = new FbCommand(sql, connection);
        for (var i = 0; i < values.Length; i++)
            command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
        return await command.ExecuteScalarAsync();
    }

    public static Task<object?> KsefSqlAsync(string sql, params object?[] values) => SqlAsync(Connections.ConnectionStringKsef, sql, values);

    public static string RepoRoot
    {
        get
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            // The search walks up from the test output folder until a folder holds the solution
            // file. If none does, Parent turns null and the loop throws.
            while (!File.Exists(Path.Combine(dir.FullName, "KsefConnect.slnx")))
                dir = dir.Parent!;
            return dir.FullName;
        }
    }

    public sealed class StaticOptionsMonitor<T>(T value) : IOptionsMonitor<T>
    {
        public T CurrentValue => value;
        public T Get(string? name) => value;
        /// <summary>
        /// Returning null means no subscription is made, which fits because the value never
        /// changes.
        /// </summary>
        public IDisposable? OnChange(Action<T, string?> listener) => null;
    }
}

/// <summary>
/// Starts the KSeF stand-in server on a free loopback port with an empty data folder, and points
/// the program at it through KSEF_BASE_URL.
/// </summary>
public sealed class KsefServerFixture : IDisposable
{
    private readonly Process _server;

    public string DataFolder { get; } = Directory.CreateTempSubdirectory("ksef-data").FullName;

    public KsefServerFixture()
    {
        // Binding to port 0 lets the OS pick a free port, which is released again before the
        // server binds it.
        var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        // The output folder is bin/<configuration>/<framework>, so its parent's name selects the
        // server build of the same configuration.
        var configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent!.Name;
        var dll = Path.Combine(TestEnvironment.RepoRoot, "stubs", "KsefServer", "bin", configuration, "net10.0", "KsefServer.dll");
        _server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:{port} --data \"{DataFolder}\"")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true
        })!;
        // Both redirected streams are read asynchronously so that the server never blocks on a
        // full pipe.
        _server.OutputDataReceived += (_, _) => { };
        _server.BeginOutputReadLine();
        _server.BeginErrorReadLine();

        var baseUrl = $"http://127.0.0.1:{port}";
        using var http = new HttpClient();
        // The loop polls the challenge endpoint every 200 ms. After 100 failed tries the filter no
        // longer matches and the last exception escapes the constructor.
        for (var i = 0; ; i++)
        {
            try
            {
                http.PostAsync(baseUrl + "/api/v2/auth/challenge", null).Result.EnsureSuccessStatusCode();
                break;
            }
            catch when (i < 100)
            {
                Thread.Sleep(200);
            }
        }
        Environment.SetEnvironmentVariable("KSEF_BASE_URL", baseUrl);
    }

    public void Dispose()
    {
        _server.Kill();
        _server.Dispose();
    }
}
