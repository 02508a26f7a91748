/*
 * Entity Framework Core context for the KSeF tables: each model class is mapped to a table of the
 * same name, a keyless result type is registered for raw SQL reads, and KSEF_ENV is stored as
 * text. ZALVIRIA_ZAK is the principal of two one-to-one links, to ZALVIRIA_ACCOUNTING and to
 * ZALVIRIA_ACC_DOC, both through their KSEF_DOC_ID column. Deletes are restricted on both links.
 */
using Microsoft.EntityFrameworkCore;
using FenvaLin.Helpers;
using FenvaLin.KsefModels;

namespace FenvaLin.KsefModels
{
	public class KsefDbContext : DbContext
	{
		/// <summary>
		/// The provider and connection come only from the options passed in, because the class has
		/// no OnConfiguring override.
		/// </summary>
		public KsefDbContext(DbContextOptions<KsefDbContext> options) : base(options) { }

		/// <summary>
		/// The sets are virtual, so a mocking library or proxy can override them.
		/// </summary>
		public virtual DbSet<ZALVIRIA_USERS> KsefUsers { get; set; }
		public virtual DbSet<ZALVIRIA_USER_SET> KsefUserSettings { get; set; }
		public virtual DbSet<ZALVIRIA_SCHEMA_VERSION> SchemaVersions { get; set; }
		public virtual DbSet<ZALVIRIA_FIRMS> KsefFirms { get; set; }
		public virtual DbSet<ZALVIRIA_AT> KsefAccessTokens { get; set; }
		public virtual DbSet<ZALVIRIA_SETTINGS> KsefSettings { get; set; }
		public virtual DbSet<ZALVIRIA_DESCRIPTION> KsefDescriptions { get; set; }
		public virtual DbSet<ZALVIRIA_ACCOUNTING_SET> KsefAccountingSettings { get; set; }
		public virtual DbSet<ZALVIRIA_SET_KPIR_HEADER> KsefKpirAccounting { get; set; }
		public virtual DbSet<ZALVIRIA_SET_KPIR_BUTTONS> KsefKpirAccountingButtons { get; set; }
		public virtual DbSet<ZALVIRIA_SET_KH_HEADER> KsefKhAccounting { get; set; }
		public virtual DbSet<ZALVIRIA_SET_KH_BUTTONS> KsefKhAccountingButtons { get; set; }
		public virtual DbSet<ZALVIRIA_ACCOUNTING> KsefAccounting { get; set; }
		public virtual DbSet<ZALVIRIA_ACC_DOC> KsefAccountDoc { get; set; }
		public virtual DbSet<ZALVIRIA_XML_FILE> KsefXmlFiles { get; set; }
		public virtual DbSet<ZALVIRIA_ZIP_FILE> KsefZipFiles { get; set; }
		public virtual DbSet<ZALVIRIA_SP> KsefSellInvoices { get; set; }
		public virtual DbSet<ZALVIRIA_ZAK> KsefBuyInvoices { get; set; }
		public virtual DbSet<ZALVIRIA_SPPOZ> KsefSellInvoicesPos { get; set; }
		public virtual DbSet<ZALVIRIA_ZAKPOZ> KsefBuyInvoicesPos { get; set; }


		/// <summary>
		/// The explicit ToTable calls matter because EF otherwise names a table after its DbSet
		/// property, so ZALVIRIA_USERS would map to a table called KsefUsers.
		/// </summary>
		protected override void OnModelCreating(ModelBuilder modelBuilder)
		{
			// Mapowanie tabeli
			modelBuilder.Entity<ZALVIRIA_USERS>().ToTable("ZALVIRIA_USERS");
			modelBuilder.Entity<ZALVIRIA_USER_SET>().ToTable("ZALVIRIA_USER_SET");
			modelBuilder.Entity<ZALVIRIA_SCHEMA_VERSION>().ToTable("ZALVIRIA_SCHEMA_VERSION");
			modelBuilder.Entity<ZALVIRIA_FIRMS>().ToTable("ZALVIRIA_FIRMS");
			modelBuilder.Entity<ZALVIRIA_AT>().ToTable("ZALVIRIA_AT");
			modelBuilder.Entity<ZALVIRIA_SETTINGS>().ToTable("ZALVIRIA_SETTINGS");
			modelBuilder.Entity<ZALVIRIA_DESCRIPTION>().ToTable("ZALVIRIA_DESCRIPTION");
			modelBuilder.Entity<ZALVIRIA_ACCOUNTING_SET>().ToTable("ZALVIRIA_ACCOUNTING_SET");
			modelBuilder.Entity<ZALVIRIA_SET_KPIR_HEADER>().ToTable("ZALVIRIA_SET_KPIR_HEADER");
			modelBuilder.Entity<ZALVIRIA_SET_KPIR_BUTTONS>().ToTable("ZALVIRIA_SET_KPIR_BUTTONS");
			modelBuilder.Entity<ZALVIRIA_SET_KH_HEADER>().ToTable("ZALVIRIA_SET_KH_HEADER");
			modelBuilder.Entity<ZALVIRIA_SET_KH_BUTTONS>().ToTable("ZALVIRIA_SET_KH_BUTTONS");
			modelBuilder.Entity<ZALVIRIA_ACCOUNTING>().ToTable("ZALVIRIA_ACCOUNTING");
			modelBuilder.Entity<ZALVIRIA_ACC_DOC>().ToTable("ZALVIRIA_ACC_DOC");
			modelBuilder.Entity<ZALVIRIA_XML_FILE>().ToTable("ZALVIRIA_XML_FILE");
			modelBuilder.Entity<ZALVIRIA_ZIP_FILE>().ToTable("ZALVIRIA_ZIP_FILE");
			modelBuilder.Entity<ZALVIRIA_SP>().ToTable("ZALVIRIA_SP");
			modelBuilder.Entity<ZALVIRIA_ZAK>().ToTable("ZALVIRIA_ZAK");
			modelBuilder.Entity<ZALVIRIA_SPPOZ>().ToTable("ZALVIRIA_SPPOZ");
			modelBuilder.Entity<ZALVIRIA_ZAKPOZ>().ToTable("ZALVIRIA_ZAKPOZ");

			// With no key, IdResult can be read from raw SQL, but EF never tracks or saves it.
			modelBuilder.Entity<FenvaLin.Helpers.DbExtensions.IdResult>().HasNoKey();

			modelBuilder.Entity<ZALVIRIA_FIRMS>(entity =>
			{
				// The value is written as the enum member name and read back ignoring case, so
				// "test" and "TEST" parse alike. Column text that matches no KsefEnvironment
				// member makes Enum.Parse throw when the row is loaded.
				entity.Property(f => f.KSEF_ENV)
					.HasColumnName("KSEF_ENV")
					.HasConversion(v => v.ToString(), v => Enum.Parse<KsefEnvironment>(v, true));
			});

			modelBuilder.Entity<ZALVIRIA_ZAK>(e =>
			{
				e.ToTable("ZALVIRIA_ZAK");

				// The constraint name only matters when EF generates the schema, for example
				// through migrations.
				e.HasKey(x => x.ID)
				.HasName("ZALVIRIA_ZAK_PK");

				// Each ZALVIRIA_ZAK has at most one ZALVIRIA_ACCOUNTING row, and that row's
				// KSEF_DOC_ID holds the ZAK ID. Because deletes are restricted, removing a ZAK
				// that still has an accounting row fails instead of cascading, so the accounting
				// row must be deleted first.
				e.HasOne(z => z.KsefAccounting)
				.WithOne(a => a.Document)
				.HasForeignKey<ZALVIRIA_ACCOUNTING>(a => a.KSEF_DOC_ID)
				.HasConstraintName("FK_ZALVIRIA_ACC_ZAK_ID")
				.OnDelete(DeleteBehavior.Restrict);

				// This link works like the accounting link, but it names ID explicitly as the
				// principal key. A ZALVIRIA_ACC_DOC row also blocks deletion of its ZAK.
				e.HasOne(x => x.AccDocLink)
				.WithOne(x => x.KsefInvBuy)
				.HasForeignKey<ZALVIRIA_ACC_DOC>(x => x.KSEF_DOC_ID)
				.HasPrincipalKey<ZALVIRIA_ZAK>(x => x.ID)
				.OnDelete(DeleteBehavior.Restrict);  
			});
		}
	}
}
