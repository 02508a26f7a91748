/*
 * Runs the KSeF command-line program end to end against a locally started KSeF server process and
 * the Firebird KSeF database. Each test first registers a fresh firm with its own NIP and a
 * DPAPI-protected token, then writes invoice XML files into the server's data folder. Next it
 * calls the export, import, daily or protect commands through the program's Main, and finally
 * checks the exit code and the rows and zip files that result. The firm ids come from a shared
 * counter, so tests that share one database never see each other's rows.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using KsefConnect.Mappers;
using Microsoft.Extensions.DependencyInjection;
using ZalviRiaHostConfig;
using static KsefConnect.Tests.TestEnvironment;

namespace KsefConnect.Tests;

/// <summary>
/// The KSeF jobs as a user runs them: KsefJobRunner commands against the stand-in server and
/// the Firebird databases.
/// </summary>
public sealed class KsefJobRunnerTests(KsefServerFixture server) : IClassFixture<KsefServerFixture>
{
    private const string Fa3 = "http://crd.gov.pl/wzor/2025/06/25/13775/";
    /// <summary>
    /// One temporary folder serves the whole class. Each firm registration writes its path into the
    /// settings row, and exported zips land under it.
    /// </summary>
    private static readonly string Files = Directory.CreateTempSubdirectory("ksef-files").FullName;
    /// <summary>
    /// Ids start above 100, so the first firm gets id 101 and NIP 5000000101.
    /// </summary>
    private static int _nextFirm = 100;

    private static Task<int> Run(params string[] args) => KsefJobRunner.Program.Main(args);

    private static async Task<(int Id, string Nip)> RegisterFirmAsync(Func<string, string>? token = null)
    {
        var id = Interlocked.Increment(ref _nextFirm);
        var nip = (5000000000L + id).ToString();
        // The default token carries the firm id as six hex digits plus the firm's NIP. A caller
        // can supply its own token, or return null to store no token at all.
        var plainToken = (token ?? (n => $"20261201-EC-{id:X6}|nip-{n}|secret"))(nip);
        // UPDATE OR INSERT keeps exactly one settings row with ID 1, so every registration points
        // the program at the same folder.
        await KsefSqlAsync("UPDATE OR INSERT INTO ZALVIRIA_SETTINGS (ID, FILE_PATH) VALUES (1, @p0) MATCHING (ID)", Files);
        // A null token stays null and is stored as DBNull by SqlAsync; any other token is stored
        // DPAPI-protected as base64.
        await KsefSqlAsync("INSERT INTO ZALVIRIA_FIRMS (ID, IXVOTIA_NUMBER, TAXID, TOKEN, KSEF_ENV) VALUES (@p0, @p1, @p2, @p3, 'TEST')",
            id, id, nip, plainToken == null ? null : DpapiMachineProtector.ProtectToBase64(plainToken));
        return (id, nip);
    }

    private string WriteInvoice(string sellerNip, string buyerNip, DateTime ksefDate)
    {
        // Six random bytes give twelve hex digits, so two invoices with the same parties and day
        // still get different numbers and file names.
        var number = $"{sellerNip}-{ksefDate:yyyyMMdd}-{Convert.ToHexString(RandomNumberGenerator.GetBytes(6))}-01";
        File.WriteAllText(Path.Combine(server.DataFolder, number + ".xml"), InvoiceXml(sellerNip, buyerNip, ksefDate));
        return number;
    }

    /// <summary>
    /// The invoice has two VAT rate groups: 1000.00 + 230.00 and 100.00 + 8.00, for a gross total
    /// of 1338.00. Passing another namespace yields a document that the importer rejects.
    /// </summary>
    private static string InvoiceXml(string sellerNip, string buyerNip, DateTime ksefDate, string ns = Fa3) => $"""
        <?xml version="1.0" encoding="UTF-8"?>
        <Faktura xmlns="{ns}">
          <Podmiot1><DaneIdentyfikacyjne><NIP>{sellerNip}</NIP><Nazwa>Sprzedawca {sellerNip}</Nazwa></DaneIdentyfikacyjne></Podmiot1>
          <Podmiot2><DaneIdentyfikacyjne><NIP>{buyerNip}</NIP><Nazwa>Nabywca {buyerNip}</Nazwa></DaneIdentyfikacyjne></Podmiot2>
          <Fa>
            <KodWaluty>EUR</KodWaluty>
            <P_1>2026-11-30</P_1>
            <P_2>FV/{ksefDate:MMdd}</P_2>
            <P_13_1>1000.00</P_13_1><P_14_1>230.00</P_14_1><P_14_1W>990.00</P_14_1W>
            <P_13_2>100.00</P_13_2><P_14_2>8.00</P_14_2>
            <P_15>1338.00</P_15>
            <FaWiersz><NrWierszaFa>1</NrWierszaFa><P_7>Usługa</P_7><P_8A>godz.</P_8A><P_8B>10</P_8B><P_9A>100.00</P_9A><P_11>1000.00</P_11><P_12>23</P_12></FaWiersz>
            <FaWiersz><NrWierszaFa>2</NrWierszaFa><P_7>Książka</P_7><P_8A>szt.</P_8A><P_8B>2.5</P_8B><P_9A>40.00</P_9A><P_11>100.00</P_11><P_12>8</P_12></FaWiersz>
          </Fa>
        </Faktura>
        """;

    private static async Task<List<object[]>> RowsAsync(string sql, params object[] values)
    {
        await using var connection = new FbConnection(Connections.ConnectionStringKsef);
        await connection.OpenAsync();
        await using var command = new FbCommand(sql, connection);
        for (var i = 0; i < values.Length; i++)
            command.Parameters.AddWithValue("@p" + i, values[i]);
        await using var reader = await command.ExecuteReaderAsync();
        var rows = new List<object[]>();
        while (await reader.ReadAsync())
        {
            var row = new object[reader.FieldCount];
            reader.GetValues(row);
            rows.Add(row);
        }
        return rows;
    }

    private static async Task<List<string>> ZipsAsync(int firm, int subject)
    {
        var rows = await RowsAsync("SELECT FILE_PATH, FILE_NAME FROM ZALVIRIA_ZIP_FILE WHERE FIRM_ID = @p0 AND SUBJECT_TYPE = @p1 ORDER BY ID", firm, subject);
        // Each zip is rebuilt as its stored folder joined with its file name, listed in ID order.
        return rows.Select(r => Path.Combine((string)r[0], (string)r[1])).ToList();
    }

    /// <summary>
    /// Moving the write time back one minute makes a freshly exported zip old enough for import to
    /// take it. Without this step the zip stays pending, as
    /// Import_ZipYoungerThanFiveSeconds_StaysPending shows.
    /// </summary>
    private static async Task AgeZipsAsync(int firm)
    {
        foreach (var subject in new[] { 1, 2 })
            foreach (var zip in await ZipsAsync(firm, subject))
                File.SetLastWriteTimeUtc(zip, DateTime.UtcNow.AddMinutes(-1));
    }

    [Fact]
    public async Task ExportAndImport_SalesAndPurchases_EndInInvoiceAndItemRows()
    {
        var (firm, nip) = await RegisterFirmAsync();
        // The firm is the seller here, so this invoice counts as a sale (subject 1). The next
        // invoice has the firm as buyer and counts as a purchase (subject 2).
        var sale = WriteInvoice(nip, "9999999999", new DateTime(2026, 12, 1));
        var purchase = WriteInvoice("8888888888", nip, new DateTime(2026, 12, 2));
        // This sale lies after the export range, so it must not reach ZALVIRIA_SP; the single-row
        // check below depends on that.
        WriteInvoice(nip, "9999999999", new DateTime(2026, 12, 3));

        // The arguments are firm id, range start, range end, user id and subject type. User 0 is
        // used wherever a firm signs in with its token.
        Assert.Equal(0, await Run("export", $"{firm}", "2026-12-01", "2026-12-02", "0", "1"));
        Assert.Equal(0, await Run("export", $"{firm}", "2026-12-01", "2026-12-02", "0", "2"));

        var sales = Assert.Single(await ZipsAsync(firm, 1));
        // Zips go to the settings folder, then a subfolder named after the firm id, then today's
        // date in yyyyMMdd form.
        Assert.Equal(Path.Combine(Files, $"{firm}", DateTime.Now.ToString("yyyyMMdd")), Path.GetDirectoryName(sales));
        Assert.Single(await ZipsAsync(firm, 2));
        await AgeZipsAsync(firm);

        Assert.Equal(0, await Run("import", $"{firm}", "1"));
        Assert.Equal(0, await Run("import", $"{firm}", "2"));

        var sp = Assert.Single(await RowsAsync("SELECT ID, KSEF_NUMBER, KSEF_DATE, ROK, MIESIAC, INVOICE_NUMBER, ISSUE_DATE, CONTRACTOR_NIP, CONTRACTOR_NAME, CURRENCY, NET_AMOUNT, VAT_AMOUNT, GROSS_AMOUNT FROM ZALVIRIA_SP WHERE FIRM_NUMBER = @p0", firm));
        // Totals add up across both rate groups: net 1000 + 100 = 1100, VAT 230 + 8 = 238, gross
        // 1338. P_14_1W (990) is not counted. The year and month columns follow the KSeF date.
        Assert.Equal(new object[] { sale, new DateTime(2026, 12, 1), 2026, 12, "FV/1201", new DateTime(2026, 11, 30), "9999999999", "Nabywca 9999999999", "EUR", 1100m, 238m, 1338m }, sp[1..]);
        var items = await RowsAsync("SELECT LINE_NO, NAME, UNIT, QUANTITY, UNIT_PRICE_NET, NET_VALUE, VAT_RATE FROM ZALVIRIA_SPPOZ WHERE INVOICE_ID = @p0 ORDER BY LINE_NO", sp[0]);
        // The second line keeps its fractional quantity 2.5 and stores the rate 8 as text.
        Assert.Equal(new object[] { 2, "Książka", "szt.", 2.5m, 40m, 100m, "8" }, items[1]);
        Assert.Equal(2, items.Count);

        var zak = Assert.Single(await RowsAsync("SELECT ID, KSEF_NUMBER, CONTRACTOR_NIP, CONTRACTOR_NAME FROM ZALVIRIA_ZAK WHERE FIRM_NUMBER = @p0", firm));
        Assert.Equal(new object[] { purchase, "8888888888", "Sprzedawca 8888888888" }, zak[1..]);
        Assert.Equal(2, (await RowsAsync("SELECT ID FROM ZALVIRIA_ZAKPOZ WHERE INVOICE_ID = @p0", zak[0])).Count);
        // After both imports no zip of this firm may remain with IMPORTED = 0.
        Assert.Empty(await RowsAsync("SELECT ID FROM ZALVIRIA_ZIP_FILE WHERE FIRM_ID = @p0 AND IMPORTED = 0", firm));
    }

    [Fact]
    public async Task Import_InvoiceAlreadyImported_IsSkipped()
    {
        var (firm, nip) = await RegisterFirmAsync();
        WriteInvoice("8888888888", nip, new DateTime(2026, 12, 4));
        Assert.Equal(0, await Run("export", $"{firm}", "2026-12-04", "2026-12-04", "0", "2"));
        // The second export of the same range produces a second zip holding the same invoice.
        Assert.Equal(0, await Run("export", $"{firm}", "2026-12-04", "2026-12-04", "0", "2"));
        Assert.Equal(2, (await ZipsAsync(firm, 2)).Count);
        await AgeZipsAsync(firm);

        Assert.Equal(0, await Run("import", $"{firm}", "2"));

        // Two zips carry one invoice, yet only one purchase row may result. Both zips still end up
        // marked as imported.
        Assert.Single(await RowsAsync("SELECT ID FROM ZALVIRIA_ZAK WHERE FIRM_NUMBER = @p0", firm));
        Assert.Empty(await RowsAsync("SELECT ID FROM ZALVIRIA_ZIP_FILE WHERE FIRM_ID = @p0 AND IMPORTED = 0", firm));
    }

    [Fact]
    public async Task Import_ZipYoungerThanFiveSeconds_StaysPending()
    {
        var (firm, nip) = await RegisterFirmAsync();
        WriteInvoice(nip, "9999999999", new DateTime(2026, 12, 6));
        Assert.Equal(0, await Run("export", $"{firm}", "2026-12-06", "2026-12-06", "0", "1"));

        // The zip was not aged, so this import leaves it pending and writes no sales row.
        Assert.Equal(0, await Run("import", $"{firm}", "1"));

        Assert.Single(await RowsAsync("SELECT ID FROM ZALVIRIA_ZIP_FILE WHERE FIRM_ID = @p0 AND IMPORTED = 0", firm));
        Assert.Empty(await RowsAsync("SELECT ID FROM ZALVIRIA_SP WHERE FIRM_NUMBER = @p0", firm));
    }

    [Fact]
    public async Task Importer_RefusesOtherSchemasAndInvoicesOfOtherFirms()
    {
        using var services = DataLibraryTests.Services();
        using var scope = services.CreateScope();
        // The importer is built directly for firm 9000 with NIP 7777777777. That lets invalid XML
        // reach it without going through the server.
        var importer = new KsefInvoiceImporter(scope.ServiceProvider.GetRequiredService<FenvaLin.KsefModels.KsefDbContext>(),
            new KsefBuyInvoiceHeaderMapper(), new KsefBuyInvoiceItemsMapper(), new KsefSellInvoiceHeaderMapper(), new KsefSellInvoiceItemsMapper(),
            9000, "7777777777");
        var info = new PririDor.Contracts.KsefModelsDto.KsefFileNameInfo { KsefNumber = "7777777777-20261201-AA-01", KsefDate = new DateTime(2026, 12, 1) };
        Stream Xml(string xml) => new MemoryStream(Encoding.UTF8.GetBytes(xml));

        var schema = await Assert.ThrowsAsync<Exception>(() => importer.ImportAsync(
            Xml(InvoiceXml("7777777777", "9999999999", info.KsefDate, "http://crd.gov.pl/wzor/2023/06/29/12648/")), info));
        Assert.Contains("root != Faktura", schema.Message);
        // Neither the seller nor the buyer has the firm's NIP, so the importer refuses the
        // invoice.
        var otherFirm = await Assert.ThrowsAsync<Exception>(() => importer.ImportAsync(Xml(InvoiceXml("8888888888", "9999999999", info.KsefDate)), info));
        Assert.Contains("nie występuje", otherFirm.Message);
        Assert.Empty(await RowsAsync("SELECT ID FROM ZALVIRIA_SP WHERE FIRM_NUMBER = 9000"));
    }

    [Fact]
    public async Task Export_TokenOfAnotherFirm_IsRefused()
    {
        // The token names NIP 1234567890 rather than this firm's NIP, and the server refuses it.
        var (firm, nip) = await RegisterFirmAsync(_ => "20261201-EC-000001|nip-1234567890|secret");
        WriteInvoice(nip, "9999999999", new DateTime(2026, 12, 1));
        try
        {
            // Exit code 1 means failure. The refused sign-in must leave neither a zip nor a stored
            // access token.
            Assert.Equal(1, await Run("export", $"{firm}", "2026-12-01", "2026-12-01", "0", "1"));
            Assert.Empty(await ZipsAsync(firm, 1));
            Assert.Empty(await RowsAsync("SELECT ID FROM ZALVIRIA_AT WHERE FIRM_ID = @p0", firm));
        }
        finally
        {
            // The daily run signs every firm in; a firm that can't would stop it.
            await KsefSqlAsync("DELETE FROM ZALVIRIA_FIRMS WHERE ID = @p0", firm);
        }
    }

    [Fact]
    public async Task Export_UserWithCertificate_SignsInByCertificate()
    {
        // The token is null, so the only way to sign in is through the certificate stored for the
        // user below.
        var (firm, nip) = await RegisterFirmAsync(_ => null!);
        using var rsa = RSA.Create(2048);
        // The certificate subject carries the firm's NIP in its SERIALNUMBER attribute. The
        // certificate is valid from one day ago for one year.
        using var certificate = new CertificateRequest($"CN=Jan Kowalski, SERIALNUMBER=PNOPL-{nip}", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
        // The private key is stored encrypted with a password, and the password itself is stored
        // DPAPI-protected in CERT_PSWD.
        var keyPem = rsa.ExportEncryptedPkcs8PrivateKeyPem("tajne-haslo",
            new PbeParameters(PbeEncryptionAlgorithm.Aes256Cbc, HashAlgorithmName.SHA256, 10000));
        await KsefSqlAsync("INSERT INTO ZALVIRIA_USERS (ID, CERT_CRT, CERT_KEY, CERT_PSWD) VALUES (@p0, @p1, @p2, @p3)",
            firm, Encoding.UTF8.GetBytes(certificate.ExportCertificatePem()), Encoding.UTF8.GetBytes(keyPem),
            DpapiMachineProtector.ProtectToBase64("tajne-haslo"));
        WriteInvoice(nip, "9999999999", new DateTime(2026, 12, 7));

        // The firm id is passed as the user id, and it matches the ZALVIRIA_USERS row inserted
        // above.
        Assert.Equal(0, await Run("export", $"{firm}", "2026-12-07", "2026-12-07", $"{firm}", "1"));

        Assert.Single(await ZipsAsync(firm, 1));
        // The stored access token records the user who signed in.
        Assert.Single(await RowsAsync("SELECT ID FROM ZALVIRIA_AT WHERE FIRM_ID = @p0 AND USER_ID = @p1", firm, firm));
    }

    [Fact]
    public async Task AccessToken_IsReusedUntilItExpires()
    {
        var (firm, _) = await RegisterFirmAsync();
        // Each firm keeps a single access token row; the Assert.Single checks below rely on that.
        Task<List<object[]>> Tokens() => RowsAsync("SELECT ACCESS_TOKEN FROM ZALVIRIA_AT WHERE FIRM_ID = @p0", firm);

        Assert.Equal(0, await Run("export", $"{firm}", "2026-12-01", "2026-12-01", "0", "1"));
        var first = Assert.Single(await Tokens())[0];
        Assert.Equal(0, await Run("export", $"{firm}", "2026-12-01", "2026-12-01", "0", "2"));
        // Within its validity, the second run reuses the token even though the subject differs.
        Assert.Equal(first, Assert.Single(await Tokens())[0]);

        // Moving VALID_UNTIL one minute into the past forces a new sign-in, and the new token
        // replaces the old one in the same single row.
        await KsefSqlAsync("UPDATE ZALVIRIA_AT SET VALID_UNTIL = @p0 WHERE FIRM_ID = @p1", DateTime.UtcNow.AddMinutes(-1), firm);
        Assert.Equal(0, await Run("export", $"{firm}", "2026-12-01", "2026-12-01", "0", "1"));
        Assert.NotEqual(first, Assert.Single(await Tokens())[0]);
    }

    [Fact]
    public async Task Daily_ExportsYesterdaysSalesAndPurchasesOfEachFirm()
    {
        var (firm, nip) = await RegisterFirmAsync();
        // Yesterday's sale and purchase fall inside the daily range. Today's sale lies outside it,
        // so the sales zip holds one entry.
        WriteInvoice(nip, "9999999999", DateTime.Today.AddDays(-1));
        WriteInvoice("8888888888", nip, DateTime.Today.AddDays(-1));
        WriteInvoice(nip, "9999999999", DateTime.Today);

        Assert.Equal(0, await Run("daily"));

        var zip = Assert.Single(await ZipsAsync(firm, 1));
        using var archive = System.IO.Compression.ZipFile.OpenRead(zip);
        Assert.Single(archive.Entries);
        Assert.Single(await ZipsAsync(firm, 2));
    }

    [Fact]
    public async Task Program_ProtectsText_AndRefusesWrongArgumentsAndSettings()
    {
        // The protect command prints its base64 result to the console, so Console.Out is
        // redirected and then restored even if the run throws.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            Assert.Equal(0, await Run("protect", "sekret"));
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal("sekret", DpapiMachineProtector.UnprotectFromBase64(output.ToString().Trim()));

        // A missing argument gives exit code 2, and so does subject type 3.
        Assert.Equal(2, await Run("export", "1", "2026-12-01"));
        Assert.Equal(2, await Run("import", "1", "3"));

        // An empty database user makes the configuration invalid and the run returns 1. The value
        // is restored afterwards, because other tests read this environment variable.
        Environment.SetEnvironmentVariable("AppConfig__DbUser", "");
        try
        {
            Assert.Equal(1, await Run("import", "1", "1"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("AppConfig__DbUser", Config.DbUser);
        }
    }
}
