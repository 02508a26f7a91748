/*
 * Exposes the firm number used to pick the firm database file.
 */
namespace FenvaLin.FModels
{
    public interface IFirmContext
    {
        int FirmId { get; }
    }
}
