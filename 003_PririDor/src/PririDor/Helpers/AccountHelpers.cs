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

        public async Task<int> GetAccountIdByNumberAsync(
        string accountNumber,
        CancellationToken ct)
        {
            // FirstOrDefaultAsync returns 0 when nothing matches, so 0 means not found; this holds
            // only while 0 is never a real ID.
            var id = await _fDbContext.PlanAccounts
                .AsNoTracking()
                .Where(x => x.NUMER == accountNumber)
                .Select(x => x.ID)
                .FirstOrDefaultAsync(ct);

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
                string sinteticAcc,
                int accYear,
                int deliverer,
                CancellationToken ct)
        {
            // Runs synchronously despite the async method, and cmpDefns is null when no firm has
            // this contact.
            var cmpDefns = _fDbContext.CustomerFirms.Where(c => c.CONTACT_ID == customerId).FirstOrDefault();

            var dccustomeraccount = cmpDefns.DELIVERER_ACCOUNT;
            var dspurchaseraccount = cmpDefns.PURCHASER_ACCOUNT;

            // Built as "<synthetic>-<analytic>", e.g. "202" and "15" give "202-15".
            var delivererFullAccount = sinteticAcc + "-" + dccustomeraccount;
            var purchaserFullAccount = sinteticAcc + "-" + dspurchaseraccount;

            // Matching is limited to the plan of the requested fiscal year, so an account from
            // another year is not found.
            var hasDeliverer = _fDbContext.PlanAccounts
                .Any(x => x.NUMER == delivererFullAccount && x.AccYear.NUMER == accYear);

            var hasPurchaser = _fDbContext.PlanAccounts
                .Any(x => x.NUMER == purchaserFullAccount && x.AccYear.NUMER == accYear);

            // Only the deliverer account is ever returned; any other deliverer value throws, even
            // if the purchaser account exists.
            if (deliverer == 1 && hasDeliverer)
            {
                return delivererFullAccount;
            }
            else
            {
                throw new InvalidOperationException($"Nie znaleziono konta {delivererFullAccount} w planie kont w roku {accYear}.");
            }
        }
    }
}
