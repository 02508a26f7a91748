// Stand-in for the HTTP client of the official KSeF client library (not served): the calls this
// project makes, sent as JSON to the stand-in server (stubs/KsefServer) at the configured base URL.
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using KSeF.Client.Core.Models.Authorization;
using KSeF.Client.Core.Models.Invoices;

namespace KSeF.Client.Core.Interfaces.Clients
{
    public interface IAuthorizationClient
    {
        Task<AuthenticationChallengeResponse> GetAuthChallengeAsync(CancellationToken cancellationToken = default);
        Task<SignatureResponse> SubmitKsefTokenAuthRequestAsync(AuthenticationKsefTokenRequest request, CancellationToken cancellationToken = default);
        Task<SignatureResponse> SubmitXadesAuthRequestAsync(string signedXml, bool verifyCertificateChain, CancellationToken cancellationToken = default);
        Task<AuthStatus> GetAuthStatusAsync(string referenceNumber, string authenticationToken, CancellationToken cancellationToken = default);
        Task<AuthenticationOperationStatusResponse> GetAccessTokenAsync(string authenticationToken, CancellationToken cancellationToken = default);
    }

    public interface IKSeFClient : IAuthorizationClient
    {
        Task<OperationResponse> ExportInvoicesAsync(InvoiceExportRequest request, string accessToken, bool includeMetadata, CancellationToken cancellationToken = default);
        Task<InvoiceExportStatusResponse> GetInvoiceExportStatusAsync(string referenceNumber, string accessToken, CancellationToken cancellationToken = default);
    }
}

namespace KSeF.Client.Api
{
    using KSeF.Client.Core.Interfaces.Clients;

    internal sealed class KSeFClient(HttpClient http) : IKSeFClient
    {
        public Task<AuthenticationChallengeResponse> GetAuthChallengeAsync(CancellationToken cancellationToken = default)
            => SendAsync<AuthenticationChallengeResponse>(HttpMethod.Post, "api/v2/auth/challenge", null, null, cancellationToken);

        public Task<SignatureResponse> SubmitKsefTokenAuthRequestAsync(AuthenticationKsefTokenRequest request, CancellationToken cancellationToken = default)
            => SendAsync<SignatureResponse>(HttpMethod.Post, "api/v2/auth/ksef-token", JsonContent.Create(request), null, cancellationToken);

        public Task<SignatureResponse> SubmitXadesAuthRequestAsync(string signedXml, bool verifyCertificateChain, CancellationToken cancellationToken = default)
            => SendAsync<SignatureResponse>(HttpMethod.Post, $"api/v2/auth/xades-signature?verifyCertificateChain={verifyCertificateChain}",
                new StringContent(signedXml, Encoding.UTF8, "application/xml"), null, cancellationToken);

        public Task<AuthStatus> GetAuthStatusAsync(string referenceNumber, string authenticationToken, CancellationToken cancellationToken = default)
            => SendAsync<AuthStatus>(HttpMethod.Get, "api/v2/auth/" + Uri.EscapeDataString(referenceNumber), null, authenticationToken, cancellationToken);

        public Task<AuthenticationOperationStatusResponse> GetAccessTokenAsync(string authenticationToken, CancellationToken cancellationToken = default)
            => SendAsync<AuthenticationOperationStatusResponse>(HttpMethod.Post, "api/v2/auth/token/redeem", null, authenticationToken, cancellationToken);

        public Task<OperationResponse> ExportInvoicesAsync(InvoiceExportRequest request, string accessToken, bool includeMetadata, CancellationToken cancellationToken = default)
            => SendAsync<OperationResponse>(HttpMethod.Post, "api/v2/invoices/exports", JsonContent.Create(request), accessToken, cancellationToken);

        public Task<InvoiceExportStatusResponse> GetInvoiceExportStatusAsync(string referenceNumber, string accessToken, CancellationToken cancellationToken = default)
            => SendAsync<InvoiceExportStatusResponse>(HttpMethod.Get, "api/v2/invoices/exports/" + Uri.EscapeDataString(referenceNumber), null, accessToken, cancellationToken);

        private async Task<T> SendAsync<T>(HttpMethod method, string path, HttpContent? content, string? bearer, CancellationToken ct)
        {
            using var request = new HttpRequestMessage(method, path) { Content = content };
            if (bearer != null)
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearer);
            using var response = await http.SendAsync(request, ct).ConfigureAwait(false);
            // A failed status becomes an HttpRequestException with the status code and the body
            // text; the real client raises its own API exception type.
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException($"KSeF {method} {path}: {(int)response.StatusCode} {await response.Content.ReadAsStringAsync(ct)}",
                    null, response.StatusCode);
            return (await response.Content.ReadFromJsonAsync<T>(ct).ConfigureAwait(false))!;
        }
    }
}
