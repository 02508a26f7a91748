/*
 * Carries a KSeF number and date; object initializers must set both, which are then fixed.
 */
using System;

namespace PririDor.Contracts.KsefModelsDto;

public sealed class KsefFileNameInfo
{
    public required string KsefNumber { get; init; }

    public required DateTime KsefDate { get; init; }
}
