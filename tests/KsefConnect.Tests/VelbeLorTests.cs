/*
 * Checks VelbeLor's Entity Framework 6 contexts against the Firebird databases: each of three
 * contexts draws increasing generator values, and a malformed generator name is refused. It also
 * checks how a configured location becomes database file paths, following that location's path
 * style.
 */
using System.Data.Entity;
using EntityFramework.Firebird;
using VelbeLor.Config;
using VelbeLor.FModels;
using VelbeLor.Helpers;
using VelbeLor.KsefModels;
using VelbeLor.R3Models;

namespace KsefConnect.Tests;

/// <summary>
/// VelbeLor's connection strings and generator values through its Entity Framework 6 contexts.
/// </summary>
public sealed class VelbeLorTests
{
    /// <summary>
    /// The Firebird provider configuration must be set before any context is created.
    /// </summary>
    static VelbeLorTests() => DbConfiguration.SetConfiguration(new FbDbConfiguration());

    /// <summary>
    /// This provider takes an AppConfig directly, so each case can vary only the location.
    /// </summary>
    private static ConnectionStringProvider Provider(string location) => new(new AppConfig
    {
        DbHost = TestEnvironment.Config.DbHost,
        DbLocation = location,
        DbUser = TestEnvironment.Config.DbUser,
        DbPassword = TestEnvironment.Config.DbPassword
    });

    [Fact]
    public void GeneratorValues_ComeFromEachContext_AndBadNamesAreRefused()
    {
        var provider = Provider(TestEnvironment.Config.DbLocation!);
        using var firm = new FDbContext(provider.GetFConnectionStringForFirm(1));
        using var ksef = new KsefDbContext(provider.ConnectionStringKsef);
        using var main = new R3DbContext(provider.ConnectionStringIxvotia3000);

        // Two draws from the same generator must differ, which shows each call advances the
        // generator.
        Assert.NotEqual(firm.NextValueFor("FI_PLAN_KONT_ID_GEN"), firm.NextValueFor("FI_PLAN_KONT_ID_GEN"));
        Assert.NotEqual(ksef.NextValueForKsef("ZALVIRIA_SP_ID_GEN"), ksef.NextValueForKsef("ZALVIRIA_SP_ID_GEN"));
        Assert.NotEqual(main.NextValueForR3("AD_FIRMS_ID_GEN"), main.NextValueForR3("AD_FIRMS_ID_GEN"));

        Assert.Throws<ArgumentException>(() => ksef.NextValueForKsef("1GEN"));
    }

    [Theory]
    [InlineData("/srv/fb", "/srv/fb/Ksef_sr.fdb", "/srv/fb/F00007.fdb", "/srv/fb/Ixvotia3000.fdb")]
    [InlineData(@"D:\Bazy", @"D:\Bazy\KSEF_SR.FDB", @"D:\Bazy\F00007.FDB", @"D:\Bazy\IXVOTIA3000.FDB")]
    [InlineData("/srv/fb/one.fdb", "/srv/fb/one.fdb", "/srv/fb/F00007.fdb", "/srv/fb/one.fdb")]
    public void ConnectionStrings_NameTheFilesOfTheLocation(string location, string ksef, string firm, string firmZero)
    {
        var provider = Provider(location);

        Assert.Contains($":{ksef};", provider.ConnectionStringKsef);
        Assert.Contains($":{firm};", provider.GetFConnectionStringForFirm(7));
        Assert.Contains($":{firmZero};", provider.GetFConnectionStringForFirm(0));
    }
}
