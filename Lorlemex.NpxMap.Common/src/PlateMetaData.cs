namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Metadata whose presence marks a plate layout as a Lorlemex layout; every field is required.
/// </summary>
public class PlateMetaData
{
    public required SamplePlate SamplePlate { get; init; }
    public required SampleSourcePlate SampleSourcePlate { get; init; }
    public required RunIdentifier RunIdentifier { get; init; }
    public required FlowcellSide FlowcellSide { get; init; }

    public required IndexPlateName IndexPlateName { get; init; }
}
