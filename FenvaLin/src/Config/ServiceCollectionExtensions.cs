/*
 * Registers the bound and validated AppConfig, the connection string provider and three Firebird
 * EF Core contexts. AddFenvaLinConfig must be called before the contexts are resolved, because
 * each context's options callback takes IConnectionStringProvider from the container.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using FenvaLin.FModels;
using FenvaLin.KsefModels;
using FenvaLin.R3Models;

namespace FenvaLin.Config;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Rejestruje AppConfig jako IOptions&lt;AppConfig&gt; i usługę budującą connection stringi
    /// </summary>
    public static IServiceCollection AddFenvaLinConfig(
        this IServiceCollection services,
        IConfiguration configuration,
        string sectionName = "AppConfig")
    {
        services.AddOptions<AppConfig>()
                .Bind(configuration.GetSection(sectionName))
                .ValidateOnStart();

        services.AddSingleton<IValidateOptions<AppConfig>, AppConfigValidator>();
        services.AddSingleton<IConnectionStringProvider, ConnectionStringProvider>();

        return services;
    }

    /// <summary>
    /// Rejestruje konteksty baz KSeF, głównej i firmy na Firebird z connection stringami
    /// IConnectionStringProvider; baza firmy wynika z IFirmContext (FirmId z żądania).
    /// </summary>
    public static IServiceCollection AddFenvaLinDbContexts(this IServiceCollection services)
    {
        services.AddDbContext<KsefDbContext>((sp, o) =>
            o.UseFirebird(sp.GetRequiredService<IConnectionStringProvider>().ConnectionStringKsef));
        services.AddDbContext<R3DbContext>((sp, o) =>
            o.UseFirebird(sp.GetRequiredService<IConnectionStringProvider>().ConnectionStringIxvotia3000));

        services.AddHttpContextAccessor();
        services.AddScoped<IFirmContext, FirmContext>();
        // The firm database is chosen per scope: FirmId is read from the scoped IFirmContext when
        // the context's options are built. A FirmId of zero or less opens the main database file.
        services.AddDbContext<FDbContext>((sp, o) =>
            o.UseFirebird(sp.GetRequiredService<IConnectionStringProvider>()
                .GetFConnectionStringForFirm(sp.GetRequiredService<IFirmContext>().FirmId)));

        return services;
    }
}
