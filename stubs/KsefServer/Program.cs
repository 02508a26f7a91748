// Stand-in for the government's KSeF API server (can't be had here). It signs firms in with a KSeF
// token (RSA-OAEP encrypted with the challenge timestamp, naming the firm as "nip-<NIP>") or with a
// signed XML request, and exports the FA(3) invoices of a data folder for the signed-in NIP as
// AES-256-CBC encrypted ZIP parts. Start: dotnet run --project stubs/KsefServer -- --urls
// http://127.0.0.1:5080 --data <folder of <KSeF number>.xml files>. State lives in memory.
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using KSeF.Client.Api.Builders.Auth;
using KSeF.Client.Api.Services;
using KSeF.Client.Core.Models;
using KSeF.Client.Core.Models.Authorization;
using KSeF.Client.Core.Models.Invoices;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft", LogLevel.Warning);
var app = builder.Build();
var dataFolder = Path.GetFullPath(app.Configuration["data"] ?? "invoices");
var accessLifetime = TimeSpan.FromMinutes(app.Configuration.GetValue("accessTokenMinutes", 15));

using var rsa = RSA.Create(2048);
using var certificate = new CertificateRequest("CN=KSeF stand-in", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
    .CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));

var challenges = new ConcurrentDictionary<string, DateTimeOffset>();
var operations = new ConcurrentDictionary<string, AuthOperation>();
var accessTokens = new ConcurrentDictionary<string, (string Nip, DateTime ValidUntil)>();
var exports = new ConcurrentDictionary<string, (string Nip, Dictionary<string, byte[]> Parts)>();

string NewId(string kind) => $"{DateTime.UtcNow:yyyyMMdd}-{kind}-{Convert.ToHexString(RandomNumberGenerator.GetBytes(8))}";
string? Bearer(HttpRequest request) => request.Headers.Authorization.ToString() is var h && h.StartsWith("Bearer ") ? h[7..] : null;
string? SignedInNip(HttpRequest request)
    => Bearer(request) is { } t && accessTokens.TryGetValue(t, out var a) && a.ValidUntil > DateTime.UtcNow ? a.Nip : null;

SignatureResponse Start(string nip, string? refusal)
{
    var operation = new AuthOperation(NewId("AU"), Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)), nip, refusal);
    operations[operation.AuthenticationToken] = operation;
    return new SignatureResponse
    {
        ReferenceNumber = operation.ReferenceNumber,
        AuthenticationToken = new TokenInfo { Token = operation.AuthenticationToken, ValidUntil = DateTime.UtcNow.AddMinutes(5) }
    };
}

app.MapGet("/api/v2/security/public-key-certificates",
    () => new PublicKeyCertificate { Certificate = Convert.ToBase64String(certificate.Export(X509ContentType.Cert)) });

app.MapPost("/api/v2/auth/challenge", () =>
{
    var response = new AuthenticationChallengeResponse { Challenge = NewId("CR"), Timestamp = DateTimeOffset.FromUnixTimeMilliseconds(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()) };
    challenges[response.Challenge] = response.Timestamp;
    return response;
});

app.MapPost("/api/v2/auth/ksef-token", (AuthenticationKsefTokenRequest request) =>
{
    var nip = request.ContextIdentifier.Value;
    if (!challenges.TryRemove(request.Challenge, out var timestamp))
        return Results.Ok(Start(nip, "Nieznany lub zużyty challenge."));
    string plain;
    try
    {
        plain = Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(request.EncryptedToken), RSAEncryptionPadding.OaepSHA256));
    }
    catch (Exception ex) when (ex is CryptographicException or FormatException)
    {
        return Results.Ok(Start(nip, "Nie można odszyfrować tokenu."));
    }
    var separator = plain.LastIndexOf('|');
    var token = separator < 0 ? "" : plain[..separator];
    if (separator < 0 || plain[(separator + 1)..] != timestamp.ToUnixTimeMilliseconds().ToString())
        return Results.Ok(Start(nip, "Niezgodny znacznik czasu tokenu."));
    if (!token.Split('|').Contains("nip-" + nip))
        return Results.Ok(Start(nip, "Token nie dotyczy kontekstu NIP " + nip + "."));
    return Results.Ok(Start(nip, null));
});

app.MapPost("/api/v2/auth/xades-signature", async (HttpRequest http) =>
{
    var document = new XmlDocument { PreserveWhitespace = true };
    document.LoadXml(await new StreamReader(http.Body).ReadToEndAsync());
    var ns = new XmlNamespaceManager(document.NameTable);
    ns.AddNamespace("a", AuthenticationTokenRequestSerializer.Ns.NamespaceName);
    ns.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);
    var nip = document.SelectSingleNode("/a:AuthTokenRequest/a:ContextIdentifier/a:Nip", ns)?.InnerText ?? "";
    var challenge = document.SelectSingleNode("/a:AuthTokenRequest/a:Challenge", ns)?.InnerText ?? "";
    var signature = document.SelectSingleNode("/a:AuthTokenRequest/ds:Signature", ns) as XmlElement;
    var signed = new SignedXml(document);
    if (signature != null)
        signed.LoadXml(signature);
    var valid = signature != null && signed.SignedInfo!.References.Count == 1
        && ((Reference)signed.SignedInfo.References[0]!).Uri == "" && signed.CheckSignature();
    if (!challenges.TryRemove(challenge, out _))
        return Start(nip, "Nieznany lub zużyty challenge.");
    return Start(nip, valid ? null : "Niepoprawny podpis.");
});

app.MapGet("/api/v2/auth/{referenceNumber}", (string referenceNumber, HttpRequest http) =>
{
    if (Bearer(http) is not { } token || !operations.TryGetValue(token, out var operation) || operation.ReferenceNumber != referenceNumber)
        return Results.Unauthorized();
    // The first poll finds the sign-in still in progress.
    var status = operation.Polls++ == 0 ? new StatusInfo { Code = 100, Description = "Uwierzytelnianie w toku" }
        : operation.Refusal == null ? new StatusInfo { Code = 200, Description = "Uwierzytelnianie zakończone sukcesem" }
        : new StatusInfo { Code = 450, Description = operation.Refusal };
    return Results.Ok(new AuthStatus { Status = status });
});

app.MapPost("/api/v2/auth/token/redeem", (HttpRequest http) =>
{
    if (Bearer(http) is not { } token || !operations.TryRemove(token, out var operation))
        return Results.Unauthorized();
    if (operation.Refusal != null || operation.Polls < 2)
        return Results.BadRequest("Uwierzytelnianie nie zakończyło się sukcesem.");
    var access = new TokenInfo { Token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)), ValidUntil = DateTime.UtcNow.Add(accessLifetime) };
    accessTokens[access.Token] = (operation.Nip, access.ValidUntil);
    // The refresh token is random and never stored, so nothing here accepts it back. The KSeF API
    // uses it to obtain new access tokens, which this stub cannot do.
    var refresh = new TokenInfo { Token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)), ValidUntil = DateTime.UtcNow.AddDays(7) };
    return Results.Ok(new AuthenticationOperationStatusResponse { AccessToken = access, RefreshToken = refresh });
});

app.MapPost("/api/v2/invoices/exports", (InvoiceExportRequest request, HttpRequest http) =>
{
    if (SignedInNip(http) is not { } nip)
        return Results.Unauthorized();
    var key = rsa.Decrypt(Convert.FromBase64String(request.Encryption.EncryptedSymmetricKey), RSAEncryptionPadding.OaepSHA256);
    var iv = Convert.FromBase64String(request.Encryption.InitializationVector);
    var party = request.Filters.SubjectType == InvoiceSubjectType.Subject1 ? "Podmiot1" : "Podmiot2";
    var range = request.Filters.DateRange;
    var files = Directory.Exists(dataFolder) ? Directory.GetFiles(dataFolder, "*.xml") : [];
    var matching = files.Where(f =>
    {
        var date = Regex.Match(Path.GetFileName(f), @"-(\d{8})-");
        if (!date.Success || !DateTime.TryParseExact(date.Groups[1].Value, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out var ksefDate)
            || ksefDate < range.From || ksefDate >= range.To)
            return false;
        var root = XDocument.Load(f).Root!;
        return root.Element(root.Name.Namespace + party)?.Element(root.Name.Namespace + "DaneIdentyfikacyjne")
            ?.Element(root.Name.Namespace + "NIP")?.Value.Trim() == nip;
    }).ToList();

    var referenceNumber = NewId("EX");
    var parts = new Dictionary<string, byte[]>();
    if (matching.Count > 0)
    {
        using var zip = new MemoryStream();
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            foreach (var file in matching)
                archive.CreateEntryFromFile(file, Path.GetFileName(file));
        using var aes = Aes.Create();
        aes.Key = key;
        parts[referenceNumber + "-1.zip.aes"] = aes.EncryptCbc(zip.ToArray(), iv, PaddingMode.PKCS7);
    }
    exports[referenceNumber] = (nip, parts);
    app.Logger.LogInformation("Export {Reference} for {Nip} ({Party}, {From:d} to {To:d}): {Count} invoices of {Folder}", referenceNumber, nip, party, range.From, range.To, matching.Count, dataFolder);
    return Results.Ok(new OperationResponse { ReferenceNumber = referenceNumber });
});

app.MapGet("/api/v2/invoices/exports/{referenceNumber}", (string referenceNumber, HttpRequest http) =>
{
    if (SignedInNip(http) is not { } nip || !exports.TryGetValue(referenceNumber, out var export) || export.Nip != nip)
        return Results.Unauthorized();
    var baseUrl = $"{http.Scheme}://{http.Host}";
    return Results.Ok(new InvoiceExportStatusResponse
    {
        Status = new StatusInfo { Code = 200, Description = "Eksport zakończony sukcesem" },
        Package = new InvoiceExportPackage
        {
            Parts = export.Parts.Keys.Select((name, i) => new InvoiceExportPackagePart
            {
                OrdinalNumber = i + 1,
                PartName = name,
                Url = $"{baseUrl}/parts/{referenceNumber}/{name}"
            }).ToList()
        }
    });
});

app.MapGet("/parts/{referenceNumber}/{name}", (string referenceNumber, string name) =>
    exports.TryGetValue(referenceNumber, out var export) && export.Parts.TryGetValue(name, out var bytes)
        ? Results.Bytes(bytes, "application/octet-stream") : Results.NotFound());

app.Run();

sealed class AuthOperation(string referenceNumber, string authenticationToken, string nip, string? refusal)
{
    public string ReferenceNumber { get; } = referenceNumber;
    public string AuthenticationToken { get; } = authenticationToken;
    public string Nip { get; } = nip;
    public string? Refusal { get; } = refusal;
    public int Polls { get; set; }
}
