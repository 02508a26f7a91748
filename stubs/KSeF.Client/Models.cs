// Stand-in for the request, response and status models of the official KSeF client library
// (not served): only the types and members that this project's KSeF code uses.
namespace KSeF.Client.Core.Models
{
    public sealed class StatusInfo
    {
        public int Code { get; set; }
        public string? Description { get; set; }
    }

    public sealed class TokenInfo
    {
        public string Token { get; set; } = "";
        public DateTime ValidUntil { get; set; }
    }
}

namespace KSeF.Client.Core.Models.Authorization
{
    using KSeF.Client.Core.Models;

    /// <summary>
    /// Only Nip exists here; the real enum has further context kinds, such as an internal
    /// identifier.
    /// </summary>
    public enum AuthenticationTokenContextIdentifierType { Nip }

    /// <summary>
    /// Only CertificateSubject exists here; the real enum also has a certificate fingerprint kind.
    /// </summary>
    public enum AuthenticationTokenSubjectIdentifierTypeEnum { CertificateSubject }

    public sealed class AuthenticationChallengeResponse
    {
        public string Challenge { get; set; } = "";
        public DateTimeOffset Timestamp { get; set; }
    }

    public sealed class AuthenticationTokenContextIdentifier
    {
        public AuthenticationTokenContextIdentifierType Type { get; set; }
        public string Value { get; set; } = "";
    }

    public sealed class AuthenticationKsefTokenRequest
    {
        public string Challenge { get; set; } = "";
        public AuthenticationTokenContextIdentifier ContextIdentifier { get; set; } = new();
        public string EncryptedToken { get; set; } = "";
    }

    /// <summary>The unsigned request of a certificate sign-in, serialized to XML and signed.</summary>
    public sealed class AuthenticationTokenRequest
    {
        public string Challenge { get; set; } = "";
        public AuthenticationTokenContextIdentifier ContextIdentifier { get; set; } = new();
        public AuthenticationTokenSubjectIdentifierTypeEnum SubjectIdentifierType { get; set; }
    }

    public sealed class SignatureResponse
    {
        public string ReferenceNumber { get; set; } = "";
        public TokenInfo AuthenticationToken { get; set; } = new();
    }

    public sealed class AuthStatus
    {
        public StatusInfo Status { get; set; } = new();
    }

    public sealed class AuthenticationOperationStatusResponse
    {
        public TokenInfo? AccessToken { get; set; }
        public TokenInfo? RefreshToken { get; set; }
    }
}

namespace KSeF.Client.Core.Models.Sessions
{
    public sealed class EncryptionInfo
    {
        public string EncryptedSymmetricKey { get; set; } = "";
        public string InitializationVector { get; set; } = "";
    }

    public sealed class EncryptionData
    {
        public byte[] CipherKey { get; set; } = [];
        public byte[] CipherIv { get; set; } = [];
        public EncryptionInfo EncryptionInfo { get; set; } = new();
    }
}

namespace KSeF.Client.Core.Models.Invoices
{
    using KSeF.Client.Core.Models;
    using KSeF.Client.Core.Models.Sessions;

    /// <summary>Subject1: the context NIP is the seller; Subject2: it is the buyer.</summary>
    public enum InvoiceSubjectType { Subject1, Subject2 }

    /// <summary>
    /// Only PermanentStorage exists here; the real enum also offers the issue and invoicing dates.
    /// </summary>
    public enum DateType { PermanentStorage }

    public sealed class DateRange
    {
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public DateType DateType { get; set; }
    }

    public sealed class InvoiceQueryFilters
    {
        public DateRange DateRange { get; set; } = new();
        public InvoiceSubjectType SubjectType { get; set; }
    }

    public sealed class InvoiceExportRequest
    {
        public EncryptionInfo Encryption { get; set; } = new();
        public InvoiceQueryFilters Filters { get; set; } = new();
    }

    public sealed class OperationResponse
    {
        public string? ReferenceNumber { get; set; }
    }

    public sealed class InvoiceExportPackagePart
    {
        public int OrdinalNumber { get; set; }
        public string PartName { get; set; } = "";
        public string Url { get; set; } = "";
    }

    public sealed class InvoiceExportPackage
    {
        public List<InvoiceExportPackagePart> Parts { get; set; } = [];
    }

    public sealed class InvoiceExportStatusResponse
    {
        public StatusInfo Status { get; set; } = new();
        public InvoiceExportPackage? Package { get; set; }
    }
}
