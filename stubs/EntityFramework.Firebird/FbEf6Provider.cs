// Stand-in for the Entity Framework 6 provider for Firebird (EntityFramework.Firebird), which is
// not served. It lets EF6 contexts open FirebirdClient connections, build their models and run raw
// SQL (Database.SqlQuery). LINQ-to-Entities is not supported: its commands fail when run.
// The host registers it before first use, as an app.config would: DbConfiguration.SetConfiguration(new FbDbConfiguration()).
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Xml;
using FirebirdSql.Data.FirebirdClient;

namespace EntityFramework.Firebird;

public sealed class FbDbConfiguration : DbConfiguration
{
    public const string ProviderInvariantName = "FirebirdSql.Data.FirebirdClient";

    public FbDbConfiguration()
    {
        SetProviderFactory(ProviderInvariantName, FirebirdClientFactory.Instance);
        SetProviderServices(ProviderInvariantName, FbProviderServices.Instance);
        SetDefaultConnectionFactory(new FbConnectionFactory());
    }
}

internal sealed class FbConnectionFactory : IDbConnectionFactory
{
    public DbConnection CreateConnection(string nameOrConnectionString) => new FbConnection(nameOrConnectionString);
}

public sealed class FbProviderServices : DbProviderServices
{
    public static readonly FbProviderServices Instance = new();

    protected override string GetDbProviderManifestToken(DbConnection connection) => "3";

    protected override DbProviderManifest GetDbProviderManifest(string manifestToken) => new FbProviderManifest();

    // EF's initializer probes the database with LINQ and tolerates a command that fails when run.
    protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        => CreateCommandDefinition(new FbCommand("SELECT 'LINQ to Entities is not supported by this provider' FROM NO_SUCH_TABLE"));

    protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection) => true;
}

internal sealed class FbProviderManifest() : DbXmlEnabledProviderManifest(XmlReader.Create(new StringReader(Manifest)))
{
    /// <summary>
    /// Lists only nine store types, with no char, date, time or float types as the real provider's
    /// manifest has, so columns of other types cannot be mapped.
    /// </summary>
    private const string Manifest = """
        <ProviderManifest Namespace="Firebird" xmlns="http://schemas.microsoft.com/ado/2006/04/edm/providermanifest">
          <Types>
            <Type Name="integer" PrimitiveTypeKind="Int32" />
            <Type Name="bigint" PrimitiveTypeKind="Int64" />
            <Type Name="smallint" PrimitiveTypeKind="Int16" />
            <Type Name="double precision" PrimitiveTypeKind="Double" />
            <Type Name="boolean" PrimitiveTypeKind="Boolean" />
            <Type Name="timestamp" PrimitiveTypeKind="DateTime">
              <FacetDescriptions><Precision DefaultValue="4" Constant="true" /></FacetDescriptions>
            </Type>
            <Type Name="decimal" PrimitiveTypeKind="Decimal">
              <FacetDescriptions>
                <Precision Minimum="1" Maximum="18" DefaultValue="18" Constant="false" />
                <Scale Minimum="0" Maximum="18" DefaultValue="4" Constant="false" />
              </FacetDescriptions>
            </Type>
            <Type Name="varchar" PrimitiveTypeKind="String">
              <FacetDescriptions>
                <MaxLength Minimum="1" Maximum="32765" DefaultValue="8191" Constant="false" />
                <Unicode DefaultValue="true" Constant="true" />
                <FixedLength DefaultValue="false" Constant="true" />
              </FacetDescriptions>
            </Type>
            <Type Name="blob" PrimitiveTypeKind="Binary">
              <FacetDescriptions>
                <MaxLength DefaultValue="2147483647" Constant="true" />
                <FixedLength DefaultValue="false" Constant="true" />
              </FacetDescriptions>
            </Type>
          </Types>
        </ProviderManifest>
        """;

    private static readonly Dictionary<PrimitiveTypeKind, string> StoreTypes = new()
    {
        [PrimitiveTypeKind.Int32] = "integer",
        [PrimitiveTypeKind.Int64] = "bigint",
        [PrimitiveTypeKind.Int16] = "smallint",
        [PrimitiveTypeKind.Double] = "double precision",
        [PrimitiveTypeKind.Boolean] = "boolean",
        [PrimitiveTypeKind.DateTime] = "timestamp",
        [PrimitiveTypeKind.Decimal] = "decimal",
        [PrimitiveTypeKind.String] = "varchar",
        [PrimitiveTypeKind.Binary] = "blob",
    };

    public override TypeUsage GetEdmType(TypeUsage storeType)
        => TypeUsage.CreateDefaultTypeUsage(PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind));

    public override TypeUsage GetStoreType(TypeUsage edmType)
    {
        var kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
        if (!StoreTypes.TryGetValue(kind, out var name))
            throw new NotSupportedException($"No Firebird store type for {kind}.");
        // The store type is built with default facets, so a model's MaxLength, Precision or Scale
        // is not carried over, unlike the real provider.
        return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType[name]);
    }

    /// <summary>
    /// Throws for every information type, where the real provider returns its store schema
    /// definition and mapping.
    /// </summary>
    protected override XmlReader GetDbInformation(string informationType)
        => throw new NotSupportedException($"Provider information '{informationType}' is not available.");
}
