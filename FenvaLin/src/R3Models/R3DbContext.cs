/*
 * Entity Framework Core context for the R3 database: it exposes firms and AD_USERS, maps AD_FIRMS
 * to its table and registers keyless IdResult.
 */
using Microsoft.EntityFrameworkCore;

namespace FenvaLin.R3Models
{
	/// <summary>
	/// AD_USERS has no key attribute, so EF takes ID as the key by convention.
	/// </summary>
	public class AD_USERS
	{
		public int ID { get; set; }
		public string PSWD { get; set; }
		public string ISADMIN { get; set; }
		public string NAME { get; set; }
		public string IDENTIFIER { get; set; }
	}

	public class R3DbContext : DbContext
	{
		public R3DbContext(DbContextOptions<R3DbContext> options) : base(options)
		{
		}
		public virtual DbSet<AD_FIRMS> Firms { get; set; }
		/// <summary>
		/// Without ToTable, EF maps this set to a table named after the property, IxvotiaUsers.
		/// </summary>
		public virtual DbSet<AD_USERS> IxvotiaUsers { get; set; }

		protected override void OnModelCreating(ModelBuilder modelBuilder)
		{
			// Mapowanie tabeli
			modelBuilder.Entity<AD_FIRMS>().ToTable("AD_FIRMS");
			// NextValueForR3 reads generator values through this keyless type.
			modelBuilder.Entity<FenvaLin.Helpers.DbExtensions.IdResult>().HasNoKey();
		}
	}
}
