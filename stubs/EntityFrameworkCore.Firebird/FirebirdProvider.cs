// Stand-in for the EF Core provider for Firebird (FirebirdSql.EntityFrameworkCore.Firebird), which
// is not served: UseFirebird(connectionString) runs EF Core's relational pipeline over
// FirebirdClient's FbConnection, with only what this project's queries, inserts, updates,
// transactions and raw SQL need. It creates no databases and runs no migrations.
using System.Data;
using System.Data.Common;
using FirebirdSql.Data.FirebirdClient;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Conventions.Infrastructure;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Update;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.EntityFrameworkCore;

public static class FirebirdDbContextOptionsBuilderExtensions
{
    public static DbContextOptionsBuilder UseFirebird(this DbContextOptionsBuilder optionsBuilder, string connectionString)
    {
        var extension = (FbOptionsExtension)(optionsBuilder.Options.FindExtension<FbOptionsExtension>() ?? new FbOptionsExtension())
            .WithConnectionString(connectionString);
        ((IDbContextOptionsBuilderInfrastructure)optionsBuilder).AddOrUpdateExtension(extension);
        return optionsBuilder;
    }
}

public sealed class FbOptionsExtension : RelationalOptionsExtension
{
    private DbContextOptionsExtensionInfo? _info;

    public FbOptionsExtension() { }

    private FbOptionsExtension(FbOptionsExtension copyFrom) : base(copyFrom) { }

    protected override RelationalOptionsExtension Clone() => new FbOptionsExtension(this);

    public override DbContextOptionsExtensionInfo Info => _info ??= new ExtensionInfo(this);

    public override void ApplyServices(IServiceCollection services)
    {
        new EntityFrameworkRelationalServicesBuilder(services)
            .TryAdd<LoggingDefinitions, FbLoggingDefinitions>()
            .TryAdd<IDatabaseProvider, DatabaseProvider<FbOptionsExtension>>()
            .TryAdd<IRelationalTypeMappingSource, FbTypeMappingSource>()
            .TryAdd<ISqlGenerationHelper, RelationalSqlGenerationHelper>()
            .TryAdd<IRelationalConnection, FbRelationalConnection>()
            .TryAdd<IRelationalDatabaseCreator, FbDatabaseCreator>()
            .TryAdd<IProviderConventionSetBuilder, FbConventionSetBuilder>()
            .TryAdd<IUpdateSqlGenerator, FbUpdateSqlGenerator>()
            .TryAdd<IModificationCommandBatchFactory, FbModificationCommandBatchFactory>()
            .TryAdd<IQuerySqlGeneratorFactory, FbQuerySqlGeneratorFactory>()
            .TryAddCoreServices();
    }

    private sealed class ExtensionInfo(IDbContextOptionsExtension extension) : RelationalExtensionInfo(extension)
    {
        public override bool IsDatabaseProvider => true;
        public override string LogFragment => "Firebird ";
        public override int GetServiceProviderHashCode() => 0;
        public override bool ShouldUseSameServiceProvider(DbContextOptionsExtensionInfo other) => other is ExtensionInfo;
        public override void PopulateDebugInfo(IDictionary<string, string> debugInfo) { }
    }
}

internal sealed class FbLoggingDefinitions : RelationalLoggingDefinitions { }

internal sealed class FbTypeMappingSource(TypeMappingSourceDependencies dependencies, RelationalTypeMappingSourceDependencies relationalDependencies)
    : RelationalTypeMappingSource(dependencies, relationalDependencies)
{
    /// <summary>
    /// Only the nine listed CLR types map, each to one fixed store type: decimal is always
    /// DECIMAL(18,4) whatever precision the model sets, and Guid, float, DateTimeOffset and others
    /// get null. The real provider maps these and keeps configured precision. For a store name
    /// alone, BOOLEAN, DECIMAL and BLOB also get null.
    /// </summary>
    protected override RelationalTypeMapping? FindMapping(in RelationalTypeMappingInfo mappingInfo)
    {
        var clrType = mappingInfo.ClrType ?? FromStoreType(mappingInfo.StoreTypeNameBase);
        if (clrType == typeof(int)) return new IntTypeMapping("INTEGER");
        if (clrType == typeof(long)) return new LongTypeMapping("BIGINT");
        if (clrType == typeof(short)) return new ShortTypeMapping("SMALLINT");
        if (clrType == typeof(bool)) return new BoolTypeMapping("BOOLEAN");
        if (clrType == typeof(decimal)) return new DecimalTypeMapping("DECIMAL(18,4)");
        if (clrType == typeof(double)) return new DoubleTypeMapping("DOUBLE PRECISION");
        if (clrType == typeof(DateTime)) return new DateTimeTypeMapping("TIMESTAMP", DbType.DateTime);
        if (clrType == typeof(byte[])) return new ByteArrayTypeMapping("BLOB SUB_TYPE BINARY");
        if (clrType == typeof(string))
            return new StringTypeMapping(mappingInfo.Size == null ? "VARCHAR(8191)" : $"VARCHAR({mappingInfo.Size})", DbType.String, false, mappingInfo.Size);
        return null;
    }

    private static Type? FromStoreType(string? storeType) => storeType?.ToUpperInvariant() switch
    {
        "INTEGER" => typeof(int),
        "BIGINT" => typeof(long),
        "SMALLINT" => typeof(short),
        "TIMESTAMP" or "DATE" => typeof(DateTime),
        "VARCHAR" or "CHAR" => typeof(string),
        _ => null
    };
}

internal sealed class FbRelationalConnection(RelationalConnectionDependencies dependencies) : RelationalConnection(dependencies)
{
    protected override DbConnection CreateDbConnection() => new FbConnection(ConnectionString);
}

internal sealed class FbDatabaseCreator(RelationalDatabaseCreatorDependencies dependencies) : RelationalDatabaseCreator(dependencies)
{
    /// <summary>
    /// Exists and HasTables answer true without querying the server, as the real provider does, so
    /// EnsureCreated never creates anything here.
    /// </summary>
    public override bool Exists() => true;
    public override bool HasTables() => true;
    public override void Create() => throw new NotSupportedException("Create Firebird databases with their schema scripts.");
    public override void Delete() => throw new NotSupportedException("Drop Firebird databases on the server.");
}

internal sealed class FbConventionSetBuilder(ProviderConventionSetBuilderDependencies dependencies, RelationalConventionSetBuilderDependencies relationalDependencies)
    : RelationalConventionSetBuilder(dependencies, relationalDependencies) { }

internal sealed class FbUpdateSqlGenerator(UpdateSqlGeneratorDependencies dependencies) : UpdateSqlGenerator(dependencies) { }

internal sealed class FbModificationCommandBatchFactory(ModificationCommandBatchFactoryDependencies dependencies) : IModificationCommandBatchFactory
{
    public ModificationCommandBatch Create() => new SingularModificationCommandBatch(dependencies);
}

internal sealed class FbQuerySqlGenerator(QuerySqlGeneratorDependencies dependencies) : QuerySqlGenerator(dependencies)
{
    // Firebird has no SELECT without FROM; its one-row table stands in.
    protected override void GeneratePseudoFromClause() => Sql.Append(" FROM RDB$DATABASE");
}

internal sealed class FbQuerySqlGeneratorFactory(QuerySqlGeneratorDependencies dependencies) : IQuerySqlGeneratorFactory
{
    public QuerySqlGenerator Create() => new FbQuerySqlGenerator(dependencies);
}
