/*
 * Configures an Entity Framework 6 code-first context over existing accounting tables: account
 * documents, accounting years, the chart of accounts, decrees, VAT register entries and their
 * lines, contacts, document codes, articles and units. The constructor only forwards its string to
 * DbContext, and the sets give queryable access to each table. OnModelCreating gives every set an
 * explicit table name, keys and column names, then wires foreign keys with per-relationship
 * cascade rules. Deleting a document, a year, a VAT entry or a contact removes the rows that
 * depend on it, while links to lookup rows use no cascade, so deleting those is not passed on to
 * the rows that point at them.
 */
using System.Collections.Generic;
using System.Data.Entity;

namespace VelbeLor.FModels
{
    public class FDbContext : DbContext
    {
        /// <summary>
        /// The string goes to DbContext(string nameOrConnectionString), so it may be a full
        /// connection string or a "name=..." reference to a configured connection.
        /// </summary>
        public FDbContext(string connectionString)
            : base(connectionString)
        {
        }
        /// <summary>
        /// The properties are virtual so they can be overridden, for example by a test double; EF
        /// assigns each set when the context is constructed.
        /// </summary>
        public virtual DbSet<FI_DEKRETY> Decrees { get; set; }
        public virtual DbSet<FI_LATA_OBRACHUNKOWE> AccountYears { get; set; }
        public virtual DbSet<FI_PLAN_KONT> PlanAccounts { get; set; }
        public virtual DbSet<FI_REJESTR_NAZWY> VatRegistersName { get; set; }
        public virtual DbSet<FI_REJESTR_VAT> VatRegisters { get; set; }
        public virtual DbSet<FI_REJESTR_VAT_POZ> VatRegistersPos { get; set; }
        public virtual DbSet<FI_REJESTR_VAT_GTU_POW> VatRegistersGtu { get; set; }
        public virtual DbSet<FI_REJESTR_VAT_PROCEDURY_POW> VatRegistersProcedures { get; set; }
        public virtual DbSet<KR_DOKUMENTY_KSIEGA> BookDocuments { get; set; }
        public virtual DbSet<R3_ACCOUNT_DOCUMENTS> AccountDocuments { get; set; }
        public virtual DbSet<R3_BANK_ACCOUNTS> BankAccounts { get; set; }
        public virtual DbSet<R3_CONTACTS> Customers { get; set; }
        public virtual DbSet<R3_CONTACTS_FIRMS> CustomerFirms { get; set; }
        public virtual DbSet<R3_KODY_DOK> AccountDocCodes { get; set; }
        public virtual DbSet<R3_KODY_DOK_LATA_OBRACH> AccountDocCodeInAccYears { get; set; }
        public virtual DbSet<R3_SETTLEMENT> Settlements { get; set; }
        public virtual DbSet<GM_SPOSOBY_ZAP> PaymentsMethod { get; set; }
        public virtual DbSet<GM_TOWARY> Articles { get; set; }
        public virtual DbSet<GM_MIARY> Units { get; set; }
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Without this, any entity type not given an explicit table name would be mapped to an
            // English-pluralized form of its class name instead of the class name itself.
            modelBuilder.Conventions.Remove<System.Data.Entity.ModelConfiguration.Conventions.PluralizingTableNameConvention>();

            // These types get only a table name here; their keys and relationships come from EF
            // conventions or from the classes themselves.
            modelBuilder.Entity<R3_BANK_ACCOUNTS>().ToTable("R3_BANK_ACCOUNTS");
            modelBuilder.Entity<R3_CONTACTS>().ToTable("R3_CONTACTS");
            modelBuilder.Entity<R3_CONTACTS_FIRMS>().ToTable("R3_CONTACTS_FIRMS");
            modelBuilder.Entity<R3_KODY_DOK>().ToTable("R3_KODY_DOK");
            modelBuilder.Entity<R3_KODY_DOK_LATA_OBRACH>().ToTable("R3_KODY_DOK_LATA_OBRACH");
            modelBuilder.Entity<R3_SETTLEMENT>().ToTable("R3_SETTLEMENT");
            modelBuilder.Entity<GM_SPOSOBY_ZAP>().ToTable("GM_SPOSOBY_ZAP");
            modelBuilder.Entity<GM_TOWARY>().ToTable("GM_TOWARY");
            modelBuilder.Entity<GM_MIARY>().ToTable("GM_MIARY");
            modelBuilder.Entity<FI_REJESTR_NAZWY>().ToTable("FI_REJESTR_NAZWY");

            // Key and column are set explicitly because this table is the principal end of the
            // decree, book and VAT relationships configured below.
            modelBuilder.Entity<R3_ACCOUNT_DOCUMENTS>()
                .ToTable("R3_ACCOUNT_DOCUMENTS")
                .HasKey(x => x.ID);
            modelBuilder.Entity<R3_ACCOUNT_DOCUMENTS>()
                .Property(x => x.ID).HasColumnName("ID");

            modelBuilder.Entity<FI_LATA_OBRACHUNKOWE>()
                .ToTable("FI_LATA_OBRACHUNKOWE")
                .HasKey(x => x.ID);
            modelBuilder.Entity<FI_LATA_OBRACHUNKOWE>()
                .Property(x => x.ID).HasColumnName("ID");

            modelBuilder.Entity<KR_DOKUMENTY_KSIEGA>()
                .ToTable("KR_DOKUMENTY_KSIEGA")
                .HasKey(x => x.ID);
            modelBuilder.Entity<KR_DOKUMENTY_KSIEGA>()
                .Property(x => x.ID).HasColumnName("ID");
            modelBuilder.Entity<KR_DOKUMENTY_KSIEGA>()
                .Property(x => x.ID_ROKU).HasColumnName("ID_ROKU");
            modelBuilder.Entity<KR_DOKUMENTY_KSIEGA>()
                .Property(x => x.ACCOUNT_DOC_ID).HasColumnName("ACCOUNT_DOC_ID");
            modelBuilder.Entity<KR_DOKUMENTY_KSIEGA>()
                .Property(x => x.ID_ROZRACHUNKU).HasColumnName("ID_ROZRACHUNKU");
            // Each book row must belong to one account document, reachable back through the
            // document's AccountBook collection; deleting the document deletes its book rows.
            modelBuilder.Entity<KR_DOKUMENTY_KSIEGA>()
                .HasRequired(x => x.AccountDocument)
                .WithMany(d => d.AccountBook)
                .HasForeignKey(x => x.ACCOUNT_DOC_ID)
                .WillCascadeOnDelete(true);
            // A book row also depends on its accounting year, so it can be removed either through
            // its document or through its year.
            modelBuilder.Entity<KR_DOKUMENTY_KSIEGA>()
                .HasRequired(x => x.AccYear)
                .WithMany(y => y.AccountBook)
                .HasForeignKey(x => x.ID_ROKU)
                .WillCascadeOnDelete(true);
            // The settlement link is optional, so ID_ROZRACHUNKU may be null; WithMany() leaves
            // the settlement with no collection back to book rows, and deleting a settlement is
            // not cascaded to them.
            modelBuilder.Entity<KR_DOKUMENTY_KSIEGA>()
                .HasOptional(x => x.Settlements)
                .WithMany()
                .HasForeignKey(x => x.ID_ROZRACHUNKU)
                .WillCascadeOnDelete(false);

            modelBuilder.Entity<FI_PLAN_KONT>()
                .ToTable("FI_PLAN_KONT")
                .HasKey(x => x.ID);
            modelBuilder.Entity<FI_PLAN_KONT>()
                .Property(x => x.ID).HasColumnName("ID");
            modelBuilder.Entity<FI_PLAN_KONT>()
                .Property(x => x.ID_ROKU).HasColumnName("ID_ROKU");
            modelBuilder.Entity<FI_PLAN_KONT>()
                .Property(x => x.ID_PARENT).HasColumnName("ID_PARENT");
            // Chart-of-accounts entries belong to one accounting year and are deleted with it.
            modelBuilder.Entity<FI_PLAN_KONT>()
                .HasRequired(x => x.AccYear)
                .WithMany(r => r.AccountPlan)
                .HasForeignKey(x => x.ID_ROKU)
                .WillCascadeOnDelete(true);
            // Self-reference forming the account tree: a null ID_PARENT marks a top-level account.
            // Because the cascade chains, deleting an account with one child that itself has one
            // child removes all three rows.
            modelBuilder.Entity<FI_PLAN_KONT>()
                .HasOptional(x => x.Parent)
                .WithMany(p => p.Children)
                .HasForeignKey(x => x.ID_PARENT)
                .WillCascadeOnDelete(true);

            modelBuilder.Entity<FI_DEKRETY>()
               .ToTable("FI_DEKRETY")
               .HasKey(x => x.ID);
            modelBuilder.Entity<FI_DEKRETY>()
                .Property(x => x.ID).HasColumnName("ID");
            modelBuilder.Entity<FI_DEKRETY>()
                .Property(x => x.ACCOUNT_DOC_ID).HasColumnName("ACCOUNT_DOC_ID");
            modelBuilder.Entity<FI_DEKRETY>()
                .Property(x => x.ID_NR_WN).HasColumnName("ID_NR_WN");
            modelBuilder.Entity<FI_DEKRETY>()
                .Property(x => x.ID_NR_MA).HasColumnName("ID_NR_MA");
            // A decree belongs to one account document and is deleted together with it.
            modelBuilder.Entity<FI_DEKRETY>()
                .HasRequired(x => x.AccountDocument)
                .WithMany(d => d.Decrees)
                .HasForeignKey(x => x.ACCOUNT_DOC_ID)
                .WillCascadeOnDelete(true);
            // The debit (Wn) and credit (Ma) sides are two separate required references with their
            // own foreign keys and no collections on the referenced side; both cascade on delete.
            modelBuilder.Entity<FI_DEKRETY>()
                .HasRequired(x => x.AccountWn)
                .WithMany()
                .HasForeignKey(x => x.ID_NR_WN)
                .WillCascadeOnDelete(true);
            modelBuilder.Entity<FI_DEKRETY>()
                .HasRequired(x => x.AccountMa)
                .WithMany()
                .HasForeignKey(x => x.ID_NR_MA)
                .WillCascadeOnDelete(true);

            modelBuilder.Entity<FI_REJESTR_VAT>()
               .ToTable("FI_REJESTR_VAT")
               .HasKey(x => x.ID);
            modelBuilder.Entity<FI_REJESTR_VAT>()
                .Property(x => x.ID).HasColumnName("ID");
            modelBuilder.Entity<FI_REJESTR_VAT>()
                .Property(x => x.ACCOUNT_DOC_ID).HasColumnName("ACCOUNT_DOC_ID");
            // VAT register entries hang off the account document, reachable through its
            // VatRegister collection.
            modelBuilder.Entity<FI_REJESTR_VAT>()
                .HasRequired(x => x.AccountDocument)
                .WithMany(d => d.VatRegister)
                .HasForeignKey(x => x.ACCOUNT_DOC_ID)
                .WillCascadeOnDelete(true);

            modelBuilder.Entity<FI_REJESTR_VAT_POZ>()
               .ToTable("FI_REJESTR_VAT_POZ")
               .HasKey(x => x.ID);
            modelBuilder.Entity<FI_REJESTR_VAT_POZ>()
                .Property(x => x.ID).HasColumnName("ID");
            modelBuilder.Entity<FI_REJESTR_VAT_POZ>()
                .Property(x => x.VAT_ID).HasColumnName("VAT_ID");
            // Lines cascade from their VAT entry, so deleting a document removes its VAT entries
            // and, through them, their lines.
            modelBuilder.Entity<FI_REJESTR_VAT_POZ>()
                .HasRequired(x => x.Vat)
                .WithMany(v => v.VatRegisterPos)
                .HasForeignKey(x => x.VAT_ID)
                .WillCascadeOnDelete(true);

            // The composite key allows one row per VAT entry and GTU code pair, so adding the same
            // pair twice fails; POZYCJA is ordinary data outside the key.
            modelBuilder.Entity<FI_REJESTR_VAT_GTU_POW>()
                .ToTable("FI_REJESTR_VAT_GTU_POW")
                .HasKey(x => new { x.ID_WPISU_VAT, x.ID_GTU_VAT });
            modelBuilder.Entity<FI_REJESTR_VAT_GTU_POW>()
                .Property(x => x.ID_WPISU_VAT).HasColumnName("ID_WPISU_VAT");
            modelBuilder.Entity<FI_REJESTR_VAT_GTU_POW>()
                .Property(x => x.ID_GTU_VAT).HasColumnName("ID_GTU_VAT");
            modelBuilder.Entity<FI_REJESTR_VAT_GTU_POW>()
                .Property(x => x.POZYCJA).HasColumnName("POZYCJA");
            // Link rows are deleted with their VAT entry and listed in its GtuConnect collection.
            modelBuilder.Entity<FI_REJESTR_VAT_GTU_POW>()
                .HasRequired(x => x.VatRegister)
                .WithMany(v => v.GtuConnect)
                .HasForeignKey(x => x.ID_WPISU_VAT)
                .WillCascadeOnDelete(true);
            // The GTU side is a lookup with no collection back and no cascade, so deleting a GTU
            // code is not passed on to the link rows that use it.
            modelBuilder.Entity<FI_REJESTR_VAT_GTU_POW>()
                .HasRequired(x => x.GtuConnect)
                .WithMany()
                .HasForeignKey(x => x.ID_GTU_VAT)
                .WillCascadeOnDelete(false);

            // Same shape as the GTU link: one row per VAT entry and procedure pair, with POZYCJA
            // kept outside the key.
            modelBuilder.Entity<FI_REJESTR_VAT_PROCEDURY_POW>()
               .ToTable("FI_REJESTR_VAT_PROCEDURY_POW")
               .HasKey(x => new { x.ID_WPISU_VAT, x.ID_PROCEDURY_VAT });
            modelBuilder.Entity<FI_REJESTR_VAT_PROCEDURY_POW>()
                .Property(x => x.ID_WPISU_VAT).HasColumnName("ID_WPISU_VAT");
            modelBuilder.Entity<FI_REJESTR_VAT_PROCEDURY_POW>()
                .Property(x => x.ID_PROCEDURY_VAT).HasColumnName("ID_PROCEDURY_VAT");
            modelBuilder.Entity<FI_REJESTR_VAT_PROCEDURY_POW>()
                .Property(x => x.POZYCJA).HasColumnName("POZYCJA");
            modelBuilder.Entity<FI_REJESTR_VAT_PROCEDURY_POW>()
                .HasRequired(x => x.VatRegister)
                .WithMany(v => v.ProcedureConnect)
                .HasForeignKey(x => x.ID_WPISU_VAT)
                .WillCascadeOnDelete(true);
            // The procedure side is a lookup like the GTU side, with no collection back and no
            // cascade delete.
            modelBuilder.Entity<FI_REJESTR_VAT_PROCEDURY_POW>()
                .HasRequired(x => x.Procedura)
                .WithMany()
                .HasForeignKey(x => x.ID_PROCEDURY_VAT)
                .WillCascadeOnDelete(false);

            // Repeats the table name from the earlier call, since EF merges configuration for the
            // same type, and adds ID as key for the contact relationship.
            modelBuilder.Entity<R3_CONTACTS_FIRMS>()
                .ToTable("R3_CONTACTS_FIRMS")
                .HasKey(x => x.ID);
            // Firm rows belong to one contact through CONTACT_ID, appear in its Firms collection
            // and are deleted with it.
            modelBuilder.Entity<R3_CONTACTS_FIRMS>()
                .HasRequired(x => x.Contact)
                .WithMany(c => c.Firms)
                .HasForeignKey(x => x.CONTACT_ID)
                .WillCascadeOnDelete(true);

            // A document-code-per-year row must reference both a code and a year, neither side has
            // a collection back, and neither deletion cascades.
            modelBuilder.Entity<R3_KODY_DOK_LATA_OBRACH>()
                .HasRequired(x => x.AccDocCodes)
                .WithMany()
                .HasForeignKey(x => x.ID_KODU)
                .WillCascadeOnDelete(false);
            modelBuilder.Entity<R3_KODY_DOK_LATA_OBRACH>()
                .HasRequired(x => x.AccountYears)
                .WithMany()
                .HasForeignKey(x => x.ID_ROKU_OBRACHUNKOWEGO)
                .WillCascadeOnDelete(false);

            // Left last so the configuration above is complete before the base implementation
            // runs.
            base.OnModelCreating(modelBuilder);
        }
    }
}
