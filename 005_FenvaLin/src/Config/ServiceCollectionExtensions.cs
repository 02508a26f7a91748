using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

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
        // ValidateOnStart makes a missing setting fail at host startup rather than on first use.
        services.AddOptions<AppConfig>()
                .Bind(configuration.GetSection(sectionName))
                .ValidateOnStart();

        // Registered as IValidateOptions so that options validation runs this check.
        services.AddSingleton<IValidateOptions<AppConfig>, AppConfigValidator>();
        services.AddSingleton<IConnectionStringProvider, ConnectionStringProvider>();

        return services;
    }
}
