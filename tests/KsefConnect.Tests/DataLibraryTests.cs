/*
 * Tests FenvaLin's configuration, connection strings and database contexts, and PririDor's
 * `AccountHelpers`, against live Firebird databases. `Services` builds a provider from environment
 * variables only. It also puts a request with an `Items["FirmId"]` entry into the registered
 * `IHttpContextAccessor`, the item that `FirmContext` reads, so that firm-level services can be
 * resolved outside a web request. The account test seeds its rows with `UPDATE OR INSERT …
 * MATCHING (ID)`, so it can be run again on the same database.
 */
using FenvaLin.Config;
using FenvaLin.FModels;
using FenvaLin.Helpers;
using FenvaLin.KsefModels;
using FenvaLin.R3Models;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using PririDor.Helpers;
using static KsefConnect.Tests.TestEnvironment;

namespace KsefConnect.Tests;

/// <summary>
/// FenvaLin's settings, connection strings and contexts, and PririDor's AccountHelpers, through
/// AddFenvaLinConfig and AddFenvaLinDbContexts against the Firebird databases.
/// </summary>
public sealed class DataLibraryTests
{
    /// <summary>
    /// The caller owns and disposes the returned provider. `firmId` defaults to 1, the firm whose
    /// database the account test seeds.
    /// </summary>
    internal static ServiceProvider Services(int firmId = 1)
    {
        var configuration = new ConfigurationBuilder().AddEnvironmentVariables().Build();
        var services = new ServiceCollection().AddFenvaLinConfig(configuration).AddFenvaLinDbContexts();
        var provider = services.BuildServiceProvider();
        var context = new DefaultHttpContext();
        context.Items["FirmId"] = firmId;
        // `GetRequiredService` throws unless the accessor is registered by the two `AddFenvaLin…`
        // calls above.
        provider.GetRequiredService<IHttpContextAccessor>().HttpContext = context;
        return provider;
    }

    [Fact]
    public async Task HostStart_DbUserMissing_FailsValidation()
    {
        // The empty builder reads no environment variables or settings files, so only the three
        // in-memory keys exist and `DbUser` is missing.
        var builder = Host.CreateEmptyApplicationBuilder(null);
        builder.Configuration.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["AppConfig:Host"] = "localhost",
            ["AppConfig:DbLocation"] = "/data",
            ["AppConfig:DbPassword"] = "x"
        });
        builder.Services.AddFenvaLinConfig(builder.Configuration);
        using var host = builder.Build();

        // Validation happens when the host starts, not when it is built, so `Build` above
        // succeeds.
        var error = await Assert.ThrowsAsync<OptionsValidationException>(() => host.StartAsync());
        Assert.Contains("DbUser", error.Message);
    }

    [Theory]
    [InlineData("/srv/fb/", "localhost:/srv/fb/Ksef_sr.fdb", "localhost:/srv/fb/Ixvotia3000.fdb", "localhost:/srv/fb/F00007.fdb")]
    [InlineData(@"D:\Bazy\", @"localhost:D:\Bazy\KSEF_SR.FDB", @"localhost:D:\Bazy\IXVOTIA3000.FDB", @"localhost:D:\Bazy\F00007.FDB")]
    [InlineData("/srv/fb/main.FDB", "localhost:/srv/fb/main.FDB", "localhost:/srv/fb/main.FDB", "localhost:/srv/fb/F00007.fdb")]
    public void ConnectionStrings_NameTheFilesOfTheLocation(string location, string ksef, string main, string firm)
    {
        var provider = new ConnectionStringProvider(new StaticOptionsMonitor<AppConfig>(new AppConfig { DbHost = "localhost", DbLocation = location, DbUser = "U", DbPassword = "P" }));

        Assert.Contains($"Database={ksef};", provider.ConnectionStringKsef);
        Assert.Contains($"Database={main};", provider.ConnectionStringIxvotia3000);
        Assert.Contains($"Database={firm};", provider.GetFConnectionStringForFirm(7));
        // Credentials come first in the connection string, in the order User then Password.
        Assert.StartsWith("User=U;Password=P;", provider.GetFConnectionStringForFirm(7));
    }

    [Fact]
    public void GeneratorValues_ComeFromEachDatabase_AndBadNamesAreRefused()
    {
        using var services = Services();
        using var scope = services.CreateScope();
        var ksef = scope.ServiceProvider.GetRequiredService<KsefDbContext>();
        var main = scope.ServiceProvider.GetRequiredService<R3DbContext>();
        var firm = scope.ServiceProvider.GetRequiredService<FDbContext>();

        // Each call takes a new generator value, so two calls in a row must differ.
        Assert.NotEqual(ksef.NextValueForKsef("ZALVIRIA_ZIP_FILE_ID_GEN"), ksef.NextValueForKsef("ZALVIRIA_ZIP_FILE_ID_GEN"));
        Assert.NotEqual(main.NextValueForR3("AD_FIRMS_ID_GEN"), main.NextValueForR3("AD_FIRMS_ID_GEN"));
        Assert.NotEqual(firm.NextValueFor("FI_PLAN_KONT_ID_GEN"), firm.NextValueFor("FI_PLAN_KONT_ID_GEN"));

        // A generator name with spaces and SQL punctuation is refused with `ArgumentException`.
        Assert.Throws<ArgumentException>(() => ksef.NextValueForKsef("G FROM RDB$DATABASE; --"));
    }

    [Fact]
    public async Task AccountHelpers_FindAccountsOfTheFiscalYear()
    {
        var firmDb = Connections.GetFConnectionStringForFirm(1);
        // Fiscal year id 1 is 2026 and id 2 is 2025. Both accounts belong to year 1, and contact 7
        // has deliverer account '15' and purchaser account '16'.
        await SqlAsync(firmDb, "UPDATE OR INSERT INTO FI_LATA_OBRACHUNKOWE (ID, NUMER) VALUES (1, 2026) MATCHING (ID)");
        await SqlAsync(firmDb, "UPDATE OR INSERT INTO FI_LATA_OBRACHUNKOWE (ID, NUMER) VALUES (2, 2025) MATCHING (ID)");
        await SqlAsync(firmDb, "UPDATE OR INSERT INTO FI_PLAN_KONT (ID, ID_ROKU, NUMER) VALUES (11, 1, '202-15') MATCHING (ID)");
        await SqlAsync(firmDb, "UPDATE OR INSERT INTO FI_PLAN_KONT (ID, ID_ROKU, NUMER) VALUES (12, 1, '201-16') MATCHING (ID)");
        await SqlAsync(firmDb, "UPDATE OR INSERT INTO R3_CONTACTS_FIRMS (ID, CONTACT_ID, DELIVERER_ACCOUNT, PURCHASER_ACCOUNT) VALUES (1, 7, '15', '16') MATCHING (ID)");

        using var services = Services(firmId: 1);
        using var scope = services.CreateScope();
        var helpers = new AccountHelpers(scope.ServiceProvider.GetRequiredService<FDbContext>());

        Assert.Equal(11, await helpers.GetAccountIdByNumberAsync("202-15", default));
        await Assert.ThrowsAsync<InvalidOperationException>(() => helpers.GetAccountIdByNumberAsync("999-1", default));

        // Contact 7 with prefix 202 and kind 1 yields '202-15', using the deliverer account. Kind
        // 2 with prefix 201 yields '201-16', using the purchaser account. In 2025 no such account
        // exists, so the call throws.
        Assert.Equal("202-15", await helpers.GetCustomerAccountNumberAsync(7, "202", 2026, 1, default));
        await Assert.ThrowsAsync<InvalidOperationException>(() => helpers.GetCustomerAccountNumberAsync(7, "202", 2025, 1, default));
        Assert.Equal("201-16", await helpers.GetCustomerAccountNumberAsync(7, "201", 2026, 2, default));
        var missing = await Assert.ThrowsAsync<InvalidOperationException>(() => helpers.GetCustomerAccountNumberAsync(7, "201", 2025, 2, default));
        // The error names the account number that was looked for, here '201-16'.
        Assert.Contains("201-16", missing.Message);
        await Assert.ThrowsAsync<InvalidOperationException>(() => helpers.GetCustomerAccountNumberAsync(999, "202", 2026, 1, default));
    }
}
