/*
 * Bundles a panel service, datapoint count, project metadata, project statistics and sample filter
 * into one immutable value.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Exports;

/// <summary>
/// Every property is required and init-only, so callers must set all five when constructing it.
/// </summary>
public readonly struct ParquetWriterContext
{
    public required PanelService PanelService { get; init; }

    public required int NumDatapoints { get; init; }

    public required ProjectMetadataDto ProjectMetadata { get; init; }

    public required ProjectStatistics ProjectStatistics { get; init; }

    public required SampleFilter SampleFilter { get; init; }
}
