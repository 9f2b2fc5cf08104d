/*
 * Immutable record of one run unit's quality-control outcome. Every property is required and
 * init-only, so an object initializer must set all of them and none can change afterwards. It
 * pairs totals with failed or warned counts for samples, plate controls, negative controls, sample
 * controls, assays and datapoints.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC;

public class QualityControlSummary
{
    public required RunUnitId Id { get; init; }

    public required PlateId PlateId { get; init; }

    public required string Panel { get; init; }

    public required string Block { get; init; }

    public required int TotalSamples { get; init; }

    public required int FailedSamples { get; init; }

    public required int WarnedSamples { get; init; }

    public required int TotalPlateControlSamples { get; init; }

    public required int FailedPlateControlSamples { get; init; }

    public required int TotalNegativeControlSamples { get; init; }

    public required int FailedNegativeControlSamples { get; init; }

    public required int TotalSampleControl { get; init; }

    public required int FailedSampleControl { get; init; }

    public required int TotalAssays { get; init; }

    public required int WarnedAssays { get; init; }

    /// <summary>
    /// Block QC is held twice, as text and as a BlockQCStatus, and each must be set on its own by
    /// the creator.
    /// </summary>
    public required string BlockQC { get; init; }

    public required BlockQCStatus BlockQcStatus { get; init; }

    public required List<string> SystematicEffects { get; init; }

    public required SystematicEffects BlockSystematicEffects { get; init; }

    public required long Counts { get; init; }

    public required long TotalDatapoints { get; init; }

    public required long PassedDatapoints { get; init; }
}
