/*
 * Looks up chart-of-accounts entries through the injected FDbContext. One method maps an account
 * number to its ID. The other builds a customer's full account number from a synthetic account and
 * the customer firm's deliverer or purchaser suffix, then checks that number exists in the given
 * accounting year. Both throw InvalidOperationException when nothing matches instead of returning
 * a default.
 */
using Microsoft.EntityFrameworkCore;
using FenvaLin.FModels;

namespace PririDor.Helpers
{
    public class AccountHelpers
    {
        private readonly FDbContext _fDbContext;

        public AccountHelpers(FDbContext fDbContext)
        {
            _fDbContext = fDbContext;
        }

        /// <summary>
        /// Matches NUMER across all years with no ordering, so when several rows match, the
        /// database decides which ID comes back.
        /// </summary>
        public async Task<int> GetAccountIdByNumberAsync(
        string accountNumber,
        CancellationToken ct)
        {
            var id = await _fDbContext.PlanAccounts
                .AsNoTracking()
                .Where(x => x.NUMER == accountNumber)
                .Select(x => x.ID)
                .FirstOrDefaultAsync(ct);

            // FirstOrDefaultAsync yields 0 when no row matches, so a row whose ID is 0 is also
            // reported as missing.
            if (id == 0)
                throw new InvalidOperationException(
                    $"Nie znaleziono konta w planie kont: NUMER='{accountNumber}'.");

            return id;
        }


        /// <summary>
        /// Zwraca numer konta klienta w finansach
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        public async Task<string> GetCustomerAccountNumberAsync(
                int customerId,
                string syntheticAccount,
                int accYear,
                int deliverer,
                CancellationToken ct)
        {
            // Runs synchronously despite the async method.
            var customerFirm = _fDbContext.CustomerFirms.Where(c => c.CONTACT_ID == customerId).FirstOrDefault();

            if (customerFirm == null)
                throw new InvalidOperationException($"Nie znaleziono firmy kontrahenta: CONTACT_ID={customerId}.");

            // For syntheticAccount "201" and a suffix "15" the candidate is "201-15".
            var delivererFullAccount = syntheticAccount + "-" + customerFirm.DELIVERER_ACCOUNT;
            var purchaserFullAccount = syntheticAccount + "-" + customerFirm.PURCHASER_ACCOUNT;

            // Both candidates are checked against the year before deliverer decides which one is
            // used.
            var hasDeliverer = _fDbContext.PlanAccounts
                .Any(x => x.NUMER == delivererFullAccount && x.AccYear.NUMER == accYear);

            var hasPurchaser = _fDbContext.PlanAccounts
                .Any(x => x.NUMER == purchaserFullAccount && x.AccYear.NUMER == accYear);

            // deliverer == 1 asks for the deliverer account, any other value for the purchaser account.
            if (deliverer == 1 && hasDeliverer)
            {
                return delivererFullAccount;
            }
            else if (deliverer != 1 && hasPurchaser)
            {
                return purchaserFullAccount;
            }
            else
            {
                // The message names whichever account deliverer asked for.
                throw new InvalidOperationException($"Nie znaleziono konta {(deliverer == 1 ? delivererFullAccount : purchaserFullAccount)} w planie kont w roku {accYear}.");
            }
        }
    }
}
