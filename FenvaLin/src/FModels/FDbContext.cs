/*
 * Maps accounting and catalog entities onto explicitly named database tables and exposes one
 * queryable set for each mapped entity, with IdResult registered only as a keyless type.
 * OnModelCreating names every table and, for most entities, its primary key constraint, forces the
 * INTEGER store type on key and foreign key columns, and wires relationships with named
 * constraints. Most relationships cascade from an owning record (account document, account year,
 * VAT entry or parent plan row). Links to settlements, GTU and procedure rows are weaker: a
 * deleted settlement leaves its ledger rows with a null reference, and GTU and procedure links
 * configure no delete action.
 */
using HeatManage2024.Models;
using Microsoft.EntityFrameworkCore;
using static FenvaLin.Helpers.DbExtensions;

namespace FenvaLin.FModels;

/// <summary>
/// The primary constructor hands the options to DbContext unchanged, so the database provider and
/// connection come entirely from whoever builds the context.
/// </summary>
public class FDbContext(DbContextOptions<FDbContext> options) : DbContext(options)
{
    /// <summary>
    /// The sets are virtual so a derived class or mocking library can replace them; property names
    /// are independent of table names, which OnModelCreating sets explicitly.
    /// </summary>
    public virtual DbSet<FI_DEKRETY> Decrees { get; set; }

    public virtual DbSet<FI_LATA_OBRACHUNKOWE> AccountYears { get; set; }

    public virtual DbSet<FI_PLAN_KONT> PlanAccounts { get; set; }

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

    public virtual DbSet<R3_SETTLEMENT> Settlements { get; set; }

    public virtual DbSet<GM_SPOSOBY_ZAP> PaymentsMethod { get; set; }

    public virtual DbSet<GM_TOWARY> Articles { get; set; }

    public virtual DbSet<GM_MIARY> Units { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {

        // These calls set only the table name, leaving keys and columns to EF Core conventions;
        // R3_CONTACTS_FIRMS gets further configuration near the end, and EF merges both calls.
        modelBuilder.Entity<R3_BANK_ACCOUNTS>().ToTable("R3_BANK_ACCOUNTS");

        modelBuilder.Entity<R3_CONTACTS>().ToTable("R3_CONTACTS");

        modelBuilder.Entity<R3_CONTACTS_FIRMS>().ToTable("R3_CONTACTS_FIRMS");

        modelBuilder.Entity<R3_KODY_DOK>().ToTable("R3_KODY_DOK");

        modelBuilder.Entity<R3_SETTLEMENT>().ToTable("R3_SETTLEMENT");

        modelBuilder.Entity<GM_SPOSOBY_ZAP>().ToTable("GM_SPOSOBY_ZAP");

        modelBuilder.Entity<GM_TOWARY>().ToTable("GM_TOWARY");

        modelBuilder.Entity<GM_MIARY>().ToTable("GM_MIARY");


        // A keyless type can be read from query results but is never change-tracked, inserted or
        // updated by SaveChanges.
        modelBuilder.Entity<IdResult>().HasNoKey();

        modelBuilder.Entity<R3_ACCOUNT_DOCUMENTS>(entity =>
        {
            entity.ToTable("R3_ACCOUNT_DOCUMENTS");
            // HasName matters only where EF generates or compares schema; it must match the
            // existing constraint name to avoid spurious renames.
            entity.HasKey(e => e.ID).HasName("R3_ACCOUNT_DOCUMENTS_PK");
            // The explicit INTEGER store type overrides the provider default for int and has to
            // agree with the real column type.
            entity.Property(e => e.ID).HasColumnName("ID").HasColumnType("INTEGER");
        });

        modelBuilder.Entity<FI_LATA_OBRACHUNKOWE>(entity =>
        {
            entity.ToTable("FI_LATA_OBRACHUNKOWE");

            entity.HasKey(e => e.ID).HasName("PK_FI_LATA_OBRACHUNKOWE");

            entity.Property(e => e.ID).HasColumnName("ID").HasColumnType("INTEGER");
        });

        modelBuilder.Entity<KR_DOKUMENTY_KSIEGA>(entity =>
        {
            entity.ToTable("KR_DOKUMENTY_KSIEGA");

            entity.HasKey(e => e.ID).HasName("PK_KR_DOKUMENTY_KSIEGA");

            entity.Property(e => e.ID).HasColumnName("ID").HasColumnType("INTEGER");
            entity.Property(e => e.ID_ROKU).HasColumnName("ID_ROKU").HasColumnType("INTEGER");
            entity.Property(e => e.ACCOUNT_DOC_ID).HasColumnName("ACCOUNT_DOC_ID").HasColumnType("INTEGER");
            entity.Property(e => e.ID_ROZRACHUNKU).HasColumnName("ID_ROZRACHUNKU").HasColumnType("INTEGER");
            // Cascade means deleting an account document also deletes its ledger rows, e.g. a
            // document with three ledger rows removes four rows in all.
            entity.HasOne(d => d.AccountDocument).WithMany(p => p.AccountBook)
                .HasForeignKey(d => d.ACCOUNT_DOC_ID)
                .OnDelete(DeleteBehavior.Cascade)
                .HasConstraintName("FK_KR_DOK_KSIEGA_ACC_DOC_ID");

            // Removing an account year likewise removes every ledger row pointing at it through
            // ID_ROKU.
            entity.HasOne(d => d.AccYear).WithMany(p => p.AccountBook)
                .HasForeignKey(d => d.ID_ROKU)
                .OnDelete(DeleteBehavior.Cascade)
                .HasConstraintName("FK_KR_DOK_KSIEGA_ID_ROKU");

            // WithMany() without a navigation keeps this link one-way; SetNull needs
            // ID_ROZRACHUNKU to be nullable, and a deleted settlement leaves the ledger row in
            // place with a null reference.
            entity.HasOne(d => d.Settlements).WithMany()
                .HasForeignKey(d => d.ID_ROZRACHUNKU)
                .OnDelete(DeleteBehavior.SetNull)
                .HasConstraintName("FK_KR_DOK_KSIEGA_ID_ROZRACHUNKU");
        });

        modelBuilder.Entity<FI_PLAN_KONT>(entity =>
        {
            entity.ToTable("FI_PLAN_KONT");

            entity.HasKey(e => e.ID).HasName("PK_FI_PLAN_KONT");

            entity.Property(e => e.ID).HasColumnName("ID").HasColumnType("INTEGER");
            entity.Property(e => e.ID_ROKU).HasColumnName("ID_ROKU").HasColumnType("INTEGER");
            entity.Property(e => e.ID_PARENT).HasColumnName("ID_PARENT").HasColumnType("INTEGER");

            // Deleting an account year removes its whole plan of accounts along with it.
            entity.HasOne(d => d.AccYear).WithMany(p => p.AccountPlan)
                .HasForeignKey(d => d.ID_ROKU)
                .OnDelete(DeleteBehavior.Cascade)
                .HasConstraintName("FI_PK_ID_ROKU_FK");

            // Self-reference forms a tree; cascading means deleting one plan row removes its
            // children, their children and so on down the subtree.
            entity.HasOne(d => d.Parent).WithMany(p => p.Children)
                .HasForeignKey(d => d.ID_PARENT)
                .OnDelete(DeleteBehavior.Cascade)
                .HasConstraintName("FI_FK_PLAN_KONT_ID_PARENT");
        });

        modelBuilder.Entity<FI_DEKRETY>(entity =>
        {
            entity.ToTable("FI_DEKRETY");

            entity.HasKey(e => e.ID).HasName("PK_FI_DEKRETY");

            entity.Property(e => e.ID).HasColumnName("ID").HasColumnType("INTEGER");
            entity.Property(e => e.ACCOUNT_DOC_ID).HasColumnName("ACCOUNT_DOC_ID").HasColumnType("INTEGER");
            entity.Property(e => e.ID_NR_WN).HasColumnName("ID_NR_WN").HasColumnType("INTEGER");
            entity.Property(e => e.ID_NR_MA).HasColumnName("ID_NR_MA").HasColumnType("INTEGER");

            // Decrees belong to an account document and disappear with it.
            entity.HasOne(d => d.AccountDocument).WithMany(p => p.Decrees)
                .HasForeignKey(d => d.ACCOUNT_DOC_ID)
                .OnDelete(DeleteBehavior.Cascade)
                .HasConstraintName("FK_FI_DEKRETY");

            // Two separate one-way references from one decree row; both cascade, so deleting
            // either referenced record deletes the decree itself.
            entity.HasOne(d => d.AccountWn).WithMany()
                .HasForeignKey(d => d.ID_NR_WN)
                .OnDelete(DeleteBehavior.Cascade)
                .HasConstraintName("FK_FI_DEKRETY_NR_WN");

            entity.HasOne(d => d.AccountMa).WithMany()
                .HasForeignKey(d => d.ID_NR_MA)
                .OnDelete(DeleteBehavior.Cascade)
                .HasConstraintName("FK_FI_DEKRETY_NR_MA");
        });

        modelBuilder.Entity<FI_REJESTR_VAT>(entity =>
        {
            entity.ToTable("FI_REJESTR_VAT");

            entity.HasKey(e => e.ID).HasName("PK_FI_REJESTR_VAT");

            entity.Property(e => e.ID).HasColumnName("ID").HasColumnType("INTEGER");
            entity.Property(e => e.ACCOUNT_DOC_ID).HasColumnName("ACCOUNT_DOC_ID").HasColumnType("INTEGER");

            // Deleting an account document removes its VAT entries, and through the mapping below
            // their positions too: one document, one VAT entry and two positions delete four rows.
            entity.HasOne(d => d.AccountDocument).WithMany(p => p.VatRegister)
                .HasForeignKey(d => d.ACCOUNT_DOC_ID)
                .OnDelete(DeleteBehavior.Cascade)
                .HasConstraintName("FK_FI_REJESTR_VAT");

        });

        modelBuilder.Entity<FI_REJESTR_VAT_POZ>(entity =>
        {
            entity.ToTable("FI_REJESTR_VAT_POZ");

            entity.HasKey(e => e.ID).HasName("PK_FI_REJESTR_VAT_POZ");

            entity.Property(e => e.ID).HasColumnName("ID").HasColumnType("INTEGER");
            entity.Property(e => e.VAT_ID).HasColumnName("VAT_ID").HasColumnType("INTEGER");

            // Positions cascade from their VAT entry, completing the chain from the account
            // document.
            entity.HasOne(d => d.Vat).WithMany(p => p.VatRegisterPos)
                .HasForeignKey(d => d.VAT_ID)
                .OnDelete(DeleteBehavior.Cascade)
                .HasConstraintName("FK_FI_REJESTR_VAT_POZ1");

        });

        modelBuilder.Entity<FI_REJESTR_VAT_GTU_POW>(entity =>
        {

            entity.ToTable("FI_REJESTR_VAT_GTU_POW");

            // The composite key lets a VAT entry reference a given GTU row at most once; inserting
            // the same pair again violates the key. POZYCJA is an ordinary column, not part of the
            // key.
            entity.HasKey(e => new { e.ID_WPISU_VAT, e.ID_GTU_VAT }).HasName("FI_REJESTR_VAT_GTU_POW_PK");

            entity.Property(e => e.ID_WPISU_VAT).HasColumnName("ID_WPISU_VAT").HasColumnType("INTEGER");
            entity.Property(e => e.ID_GTU_VAT).HasColumnName("ID_GTU_VAT").HasColumnType("INTEGER");
            entity.Property(e => e.POZYCJA).HasColumnName("POZYCJA").HasColumnType("INTEGER");

            // Join rows vanish with their VAT entry, so entries can be deleted without clearing
            // links first.
            entity.HasOne(d => d.VatRegister).WithMany(p => p.GtuConnect)
                .HasForeignKey(d => d.ID_WPISU_VAT)
                .OnDelete(DeleteBehavior.Cascade)
                .HasConstraintName("FI_REJESTR_VAT_GTU_POW_KVAT");

            // No cascade is configured toward the GTU side, so deleting a referenced GTU record
            // removes no join rows; a database enforcing the constraint refuses that delete while
            // links remain.
            entity.HasOne(d => d.GtuConnect).WithMany()
                .HasForeignKey(d => d.ID_GTU_VAT)
                .OnDelete(DeleteBehavior.NoAction)
                .HasConstraintName("FI_REJESTR_VAT_GTU_POW_KGTU");
        });

        modelBuilder.Entity<FI_REJESTR_VAT_PROCEDURY_POW>(entity =>
        {

            entity.ToTable("FI_REJESTR_VAT_PROCEDURY_POW");

            // Same pattern as the GTU join: one link per entry and procedure pair, cascading only
            // from the VAT entry side.
            entity.HasKey(e => new { e.ID_WPISU_VAT, e.ID_PROCEDURY_VAT }).HasName("FI_REJESTR_VAT_PROC_POW_PK");

            entity.Property(e => e.ID_WPISU_VAT).HasColumnName("ID_WPISU_VAT").HasColumnType("INTEGER");
            entity.Property(e => e.ID_PROCEDURY_VAT).HasColumnName("ID_PROCEDURY_VAT").HasColumnType("INTEGER");
            entity.Property(e => e.POZYCJA).HasColumnName("POZYCJA").HasColumnType("INTEGER");

            entity.HasOne(d => d.VatRegister).WithMany(p => p.ProcedureConnect)
                .HasForeignKey(d => d.ID_WPISU_VAT)
                .OnDelete(DeleteBehavior.Cascade)
                .HasConstraintName("FI_REJESTR_VAT_PROC_POW_KVAT");

            // NoAction mirrors the GTU join, so procedure records still in use cannot simply be
            // removed by the database.
            entity.HasOne(d => d.Procedura).WithMany()
                .HasForeignKey(d => d.ID_PROCEDURY_VAT)
                .OnDelete(DeleteBehavior.NoAction)
                .HasConstraintName("FI_REJESTR_VAT_PROC_POW_KPROC");
        });

        modelBuilder.Entity<R3_CONTACTS_FIRMS>(entity =>
        {
            // The CONTACT_ID column keeps its conventional name and type, unlike the explicitly
            // typed keys above.
            entity.HasKey(e => e.ID).HasName("R3_CONTACTS_FIRMS_PK");

            // Firm rows cascade from their contact, so deleting a contact removes all its firm
            // links.
            entity.HasOne(d => d.Contact)
                .WithMany(p => p.Firms)
                .HasForeignKey(d => d.CONTACT_ID)
                .OnDelete(DeleteBehavior.Cascade)
                .HasConstraintName("R3_CONTACTS_FIRMS_CONTACT_ID");
        });
        // DbContext's own OnModelCreating adds nothing, so calling it last leaves every mapping
        // above as configured.
        base.OnModelCreating(modelBuilder);

    }
}
