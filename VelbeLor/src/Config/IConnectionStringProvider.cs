/*
 * Supplies Firebird connection strings for two fixed databases and per-firm databases.
 */
namespace VelbeLor.Config
{
    public interface IConnectionStringProvider
    {
        string ConnectionStringIxvotia3000 { get; }
        string ConnectionStringKsef { get; }

        string GetFConnectionStringForFirm(int firmId);
    }
}
