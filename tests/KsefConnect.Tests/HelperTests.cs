/*
 * Tests the host's configuration pieces: protecting secrets with the DPAPI-style protector, a JSON
 * secrets file read into configuration, and the API base URL from a fixed `config.xml` path. It
 * also tests PririDor's parsers and helpers for KSeF file names, NIPs, decimals, dates, firm
 * claims and Windows-1250 text. The URL test changes the process's current directory and restores
 * it in `finally`.
 */
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using FenvaLin.FModels;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using PririDor.Application.Helpers;
using PririDor.Helpers;
using ZalviRiaHostConfig;

namespace KsefConnect.Tests;

/// <summary>
/// The host configuration (ZalviRiaHostConfig) and PririDor's parsing and claims helpers.
/// </summary>
public sealed class HelperTests
{
    [Fact]
    public void DpapiProtector_RoundTripsThroughTheTokenCryptoService()
    {
        // The protector is used through the token-crypto interface. `Encrypt` yields base64 that
        // `UnprotectFromBase64` turns back into the same text.
        FenvaLin.Interfaces.ITokenCryptoService crypto = new DpapiMachineProtector();
        var protectedText = crypto.Encrypt("20261201-EC-01|nip-1111111111|sekret");

        Assert.DoesNotContain("sekret", Encoding.UTF8.GetString(Convert.FromBase64String(protectedText)));
        Assert.Equal("20261201-EC-01|nip-1111111111|sekret", DpapiMachineProtector.UnprotectFromBase64(protectedText));
    }

    [Fact]
    public void DpapiSecretsFile_BecomesConfiguration_AndForeignSecretsFail()
    {
        var file = Path.GetTempFileName();
        // The `$$` raw string makes `{{…}}` the interpolation, so single braces stay literal JSON.
        // The value is a protected base64 string that the provider unprotects during `Build`.
        File.WriteAllText(file, $$"""{ "AppConfig:DbPassword": "{{DpapiMachineProtector.ProtectToBase64("masterkey")}}" }""");
        Assert.Equal("masterkey", new ConfigurationBuilder().AddDpapiSecretsFile(file).Build()["AppConfig:DbPassword"]);

        // A missing secrets file is optional by default and simply yields no key. With `optional:
        // false`, it throws `FileNotFoundException` instead.
        Assert.Null(new ConfigurationBuilder().AddDpapiSecretsFile(file + ".none").Build()["AppConfig:DbPassword"]);
        Assert.Throws<FileNotFoundException>(() => new ConfigurationBuilder().AddDpapiSecretsFile(file + ".none", optional: false).Build());

        // Data protected with other entropy cannot be unprotected by the provider, so `Build`
        // itself throws.
        var otherEntropy = ProtectedData.Protect(Encoding.UTF8.GetBytes("masterkey"), Encoding.UTF8.GetBytes("other"), DataProtectionScope.LocalMachine);
        File.WriteAllText(file, $$"""{ "AppConfig:DbPassword": "{{Convert.ToBase64String(otherEntropy)}}" }""");
        Assert.ThrowsAny<CryptographicException>(() => new ConfigurationBuilder().AddDpapiSecretsFile(file).Build());
    }

    [Fact]
    public void ApiBaseUrl_ComesFromConfigXml()
    {
        var previous = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("config-xml").FullName);
        // On Linux the Windows path C:\Programy\KsefSR\config.xml is relative: File.Exists looks
        // for config.xml in a folder of that name, XDocument.Load for a file named with backslashes.
        void Write(string xml)
        {
            Directory.CreateDirectory(@"C:\Programy\KsefSR");
            File.WriteAllText(@"C:\Programy\KsefSR/config.xml", xml);
            File.WriteAllText(@"C:\Programy\KsefSR\config.xml", xml);
        }
        try
        {
            Assert.Equal("http://localhost:3891/", AppConfigXml.GetApiBaseUrlOrDefault());

            Write("<AppConfig><Host>ksef-sr</Host><Port>5000</Port></AppConfig>");
            Assert.Equal("http://ksef-sr:5000/", AppConfigXml.GetApiBaseUrlOrDefault());

            Write("<Root><AppConfig><Host>https://sr.example/api</Host><Port>5000</Port></AppConfig></Root>");
            Assert.Equal("https://sr.example/api/", AppConfigXml.GetApiBaseUrlOrDefault());

            Write("<Settings><Host>ksef-sr</Host></Settings>");
            Assert.Equal("http://localhost:3891/", AppConfigXml.GetApiBaseUrlOrDefault());
        }
        finally
        {
            Directory.SetCurrentDirectory(previous);
        }
    }

    [Fact]
    public void KsefFileName_GivesNumberAndDate_OrFails()
    {
        var info = new KsefFileNameParser().Parse("1111111111-20261201-0A1B2C3D4E5F-01.xml");
        // The KSeF number is the file name without `.xml`, and the date comes from the second dash
        // segment, so 20261201 gives 1 December 2026.
        Assert.Equal("1111111111-20261201-0A1B2C3D4E5F-01", info.KsefNumber);
        Assert.Equal(new DateTime(2026, 12, 1), info.KsefDate);

        // A seven-digit date or month 13 makes `Parse` throw `FormatException`.
        Assert.Throws<FormatException>(() => new KsefFileNameParser().Parse("1111111111-2026121-01.xml"));
        Assert.Throws<FormatException>(() => new KsefFileNameParser().Parse("1111111111-20261340-01.xml"));
    }

    [Fact]
    public void KsefConverter_ParsesNipDatesAndDecimals()
    {
        // The `PL` prefix, spaces and dashes are removed. Decimals use a dot, blank text gives 0,
        // and a second dot throws.
        Assert.Equal("1111111111", KsefConverter.NormalizeNip("PL 111-111-11-11"));
        Assert.Equal(12.5m, KsefConverter.ParseDecimal("12.50"));
        Assert.Equal(0m, KsefConverter.ParseDecimal(" "));
        Assert.Throws<FormatException>(() => KsefConverter.ParseDecimal("12.5.0"));
        Assert.Null(KsefConverter.ParseDateOptional(""));
        Assert.ThrowsAny<Exception>(() => KsefConverter.ParseDateRequired(null!));
    }

    [Fact]
    public void FirmId_ComesFromClaimsAndRequest()
    {
        ClaimsPrincipal User(string value) => new(new ClaimsIdentity([new Claim("firmId", value)]));
        Assert.Equal(7, User("7").GetFirmId());
        // The claim must parse as an integer greater than zero. Otherwise
        // `UnauthorizedAccessException` is thrown.
        Assert.Throws<UnauthorizedAccessException>(() => User("0").GetFirmId());
        Assert.Throws<UnauthorizedAccessException>(() => User("siedem").GetFirmId());

        var http = new DefaultHttpContext();
        http.Items["FirmId"] = 3;
        Assert.Equal(3, new FirmContext(new HttpContextAccessor { HttpContext = http }).FirmId);
        // `FirmContext` reads `Items["FirmId"]` in its constructor, so a request without it fails
        // at construction.
        Assert.Throws<InvalidOperationException>(() => new FirmContext(new HttpContextAccessor { HttpContext = new DefaultHttpContext() }));
    }

    [Fact]
    public void Win1250Sanitizer_KeepsPolishLettersAndReplacesTheRest()
    {
        // The Windows-1250 code page exists on .NET Core only after this provider is registered.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        Assert.Equal("Zażółć Muller Strasse ?? \t?", Win1250Sanitizer.SanitizeToWin1250("Zażółć Müller Straße 😀 \t\u0001"));
    }
}
