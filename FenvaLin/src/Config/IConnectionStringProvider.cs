/*
 * Supplies connection strings for the main, KSeF and per-firm databases.
 */
namespace FenvaLin.Config;

public interface IConnectionStringProvider
{
    string ConnectionStringIxvotia3000 { get; }
    string ConnectionStringKsef { get; }
    string GetFConnectionStringForFirm(int firmId);
}
