/*
 * Declares the contract for turning a KSeF file name into its number and date.
 */
using PririDor.Contracts.KsefModelsDto;

namespace PririDor.Application.Helpers;

public interface IKsefFileNameParser
{
    KsefFileNameInfo Parse(string fileName);
}
