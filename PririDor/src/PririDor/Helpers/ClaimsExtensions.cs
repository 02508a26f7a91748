/*
 * Reads the firmId claim as a positive integer, throwing UnauthorizedAccessException when it is
 * missing, non-numeric, zero or negative.
 */
using System.Security.Claims;

namespace PririDor.Helpers
{
    public static class ClaimsExtensions
    {
        public static int GetFirmId(this ClaimsPrincipal user)
        {
            var value = user.FindFirst("firmId")?.Value;

            if (string.IsNullOrWhiteSpace(value) || !int.TryParse(value, out var id) || id <= 0)
            {
                throw new UnauthorizedAccessException("Brak poprawnego claima 'firmId'.");
            }

            return id;
        }
    }
}
