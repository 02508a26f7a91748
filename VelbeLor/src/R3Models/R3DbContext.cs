using System.Data.Entity;

namespace VelbeLor.R3Models
{
    /// <summary>
    /// Context of the main database, built from a connection string like FDbContext.
    /// </summary>
    public class R3DbContext : DbContext
    {
        public R3DbContext(string connectionString)
            : base(connectionString)
        {
        }
    }
}
