/*
 * Parses the command line into one job, builds a host with configuration, database contexts and
 * KSeF services, runs the job inside a service scope and maps the outcome to an exit code. The
 * protect command needs no host and only prints the protected text. Exit codes are 0 on success, 2
 * on unrecognised arguments and 1 when building, starting or running the job throws.
 */
using System.Globalization;
using FenvaLin.Config;
using FenvaLin.Helpers;
using FenvaLin.Interfaces;
using KSeF.Client.Core.Interfaces.Clients;
using KsefConnect;
using KsefConnect.Mappers;
using KsefConnect.Services;
using KsefJobRunner.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Configuration;
using NLog;
using PririDor.Application.Helpers;
using ZalviRiaHostConfig;

namespace KsefJobRunner;

/// <summary>
/// Runs one KSeF job: settings come from appsettings.json beside the program, environment
/// variables (AppConfig__DbPassword) and the DPAPI-protected secrets.json beside it.
/// </summary>
public static class Program
{
    private const string Usage = """
        Usage:
          KsefJobRunner export <firmNumber> <from yyyy-MM-dd> <to yyyy-MM-dd> <userId> <1=sales|2=purchases>
          KsefJobRunner daily
          KsefJobRunner import <firmNumber> <1=sales|2=purchases>
          KsefJobRunner protect <text>
        """;

    public static async Task<int> Main(string[] args)
    {
        LogManager.Setup().LoadConfiguration(c => c.ForLogger().FilterMinLevel(NLog.LogLevel.Info).WriteToConsole());

        // Handled before any host is built, so it works without configuration or a database.
        if (args is ["protect", var plainText])
        {
            Console.WriteLine(DpapiMachineProtector.ProtectToBase64(plainText));
            return 0;
        }

        // Each pattern takes only its exact argument count; a failed number or date parse, or an
        // unknown verb, falls through to null. Subject is already limited to "1" or "2", so
        // int.Parse gives 1 or 2.
        Func<IServiceProvider, CancellationToken, Task>? job = args switch
        {
            ["export", var firm, var from, var to, var user, var subject]
                when int.TryParse(firm, out var f) && TryDate(from, out var d1) && TryDate(to, out var d2)
                     && int.TryParse(user, out var u) && subject is "1" or "2"
                => (sp, ct) => sp.GetRequiredService<KsefDailyExportJob>().RunRangeAsync(f, d1, d2, u, int.Parse(subject), ct),
            ["daily"]
                => (sp, ct) => sp.GetRequiredService<KsefDailyExportJob>().RunForYesterdayAsync(ct),
            ["import", var firm, var subject] when int.TryParse(firm, out var f) && subject is "1" or "2"
                => (sp, ct) => sp.GetRequiredService<KsefDiskZipImportJob>().RunAsync(f, int.Parse(subject), ct),
            _ => null
        };

        if (job == null)
        {
            Console.Error.WriteLine(Usage);
            return 2;
        }

        try
        {
            using var host = CreateBuilder().Build();
            // ValidateOnStart checks AppConfig here.
            await host.StartAsync();
            // Scoped services such as the jobs and the import service come from this scope and are
            // disposed when it ends; nothing ever cancels the job.
            using (var scope = host.Services.CreateScope())
                await job(scope.ServiceProvider, CancellationToken.None);
            await host.StopAsync();
            return 0;
        }
        catch (Exception ex)
        {
            // When the job throws, StopAsync is skipped, but the using declaration still disposes
            // the host.
            LogManager.GetCurrentClassLogger().Error(ex, "Job failed: {0}", ex.Message);
            Console.Error.WriteLine(ex.Message);
            return 1;
        }
    }

    /// <summary>
    /// Only an exact invariant-culture match passes: a month or day without its leading zero fails
    /// and ends in the usage text.
    /// </summary>
    private static bool TryDate(string text, out DateTime date)
        => DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);

    private static HostApplicationBuilder CreateBuilder()
    {
        // The empty builder adds no default configuration sources, so only the ones listed below
        // are read, from the program folder.
        var builder = Host.CreateEmptyApplicationBuilder(new HostApplicationBuilderSettings { ContentRootPath = AppContext.BaseDirectory });
        // For the same key, a source added later overrides an earlier one, so environment
        // variables win over appsettings.json.
        builder.Configuration
            .AddJsonFile("appsettings.json", optional: true)
            .AddEnvironmentVariables()
            .AddDpapiSecretsFile(Path.Combine(AppContext.BaseDirectory, "secrets.json"));

        var services = builder.Services;
        services.AddFenvaLinConfig(builder.Configuration);
        services.AddFenvaLinDbContexts();

        services.AddSingleton<KsefEnvProvider>();
        services.AddSingleton<ITokenCryptoService, DpapiMachineProtector>();
        // The jobs pick each firm's environment through KsefEnvProvider; these default to PROD.
        services.AddSingleton(sp => sp.GetRequiredService<KsefEnvProvider>().GetClient(KsefEnvironment.PROD));
        // IAuthorizationClient resolves to that same singleton client, not to a second instance.
        services.AddSingleton<IAuthorizationClient>(sp => sp.GetRequiredService<IKSeFClient>());
        services.AddSingleton(sp => sp.GetRequiredService<KsefEnvProvider>().GetCrypto(KsefEnvironment.PROD));
        services.AddSingleton(sp => sp.GetRequiredService<KsefEnvProvider>().GetExportService(KsefEnvironment.PROD));

        services.AddScoped<IKsefTokenAuthService, KsefTokenAuthService>();
        services.AddScoped<IKsefAccessTokenProvider, KsefAccessTokenProvider>();
        // The mappers hold no fields, so one shared instance of each serves every scope.
        services.AddSingleton<IKsefFileNameParser, KsefFileNameParser>();
        services.AddSingleton<IKsefBuyInvoiceHeaderMapper, KsefBuyInvoiceHeaderMapper>();
        services.AddSingleton<IKsefBuyInvoiceItemsMapper, KsefBuyInvoiceItemsMapper>();
        services.AddSingleton<IKsefSellInvoiceHeaderMapper, KsefSellInvoiceHeaderMapper>();
        services.AddSingleton<IKsefSellInvoiceItemsMapper, KsefSellInvoiceItemsMapper>();
        services.AddScoped<IKsefImportService, KsefImportService>();
        services.AddScoped<KsefDailyExportJob>();
        services.AddScoped<KsefDiskZipImportJob>();
        return builder;
    }
}
