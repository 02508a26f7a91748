using System.Data.Entity;

namespace VelbeLor.KsefModels
{
    /// <summary>
    /// Context of the e-invoice database, built from a connection string like FDbContext.
    /// </summary>
    public class KsefDbContext : DbContext
    {
        public KsefDbContext(string connectionString)
            : base(connectionString)
        {
        }
    }
}
