/*
 * Keeps one dependency injection container for each KSeF environment (test, demo, production),
 * each built once in the constructor and pointed at that environment's API address. The getters
 * resolve services from the matching container. Dispose releases all three containers, which also
 * disposes the disposable services they created.
 */
using System;
using System.Collections.Generic;

using Microsoft.Extensions.DependencyInjection;

using KSeF.Client.DI;
using KSeF.Client.Core.Interfaces.Clients;
using KSeF.Client.Core.Interfaces.Services;

using FenvaLin.Helpers;
using KsefConnect.Services;

namespace KsefConnect;

public sealed class KsefEnvProvider : IDisposable
{
    private readonly Dictionary<KsefEnvironment, ServiceProvider> _providers;

    public KsefEnvProvider()
    {
        _providers = new Dictionary<KsefEnvironment, ServiceProvider>
        {
            [KsefEnvironment.TEST] = Build("https://api-test.ksef.mf.gov.pl"),
            [KsefEnvironment.DEMO] = Build("https://api-demo.ksef.mf.gov.pl"),
            [KsefEnvironment.PROD] = Build("https://api.ksef.mf.gov.pl"),
        };
    }

    /// <summary>
    /// Registers the KSeF client with the given base URL, the cryptography client with non-blocking
    /// warm-up, the HttpClient factory, and the export service as transient, so each
    /// GetExportService call returns a new instance.
    /// </summary>
    private ServiceProvider Build(string baseUrl)
    {
        var services = new ServiceCollection();

        services.AddKSeFClient(o =>
        {
            o.BaseUrl = baseUrl;
        });

        services.AddCryptographyClient(KSeF.Client.Api.Services.CryptographyServiceWarmupMode.NonBlocking);

        services.AddHttpClient();

        services.AddTransient<IKsefExportService, KsefExportService>();

        return services.BuildServiceProvider();
    }

    /// <summary>
    /// An environment value with no container makes the dictionary indexer throw
    /// KeyNotFoundException.
    /// </summary>
    public IKSeFClient GetClient(KsefEnvironment env) => _providers[env].GetRequiredService<IKSeFClient>();
    public ICryptographyService GetCrypto(KsefEnvironment env) => _providers[env].GetRequiredService<ICryptographyService>();

    public IKsefExportService GetExportService(KsefEnvironment env)
        => _providers[env].GetRequiredService<IKsefExportService>();

    public void Dispose()
    {
        foreach (var sp in _providers.Values)
            sp.Dispose();
    }
}
