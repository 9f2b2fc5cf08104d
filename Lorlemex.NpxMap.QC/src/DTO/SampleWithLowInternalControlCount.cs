using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC.DTO;

/// <summary>
/// A well of a block that failed on an internal control, with the three internal control counts.
/// </summary>
public class SampleWithLowInternalControlCount
{
    public required Block Block { get; init; }
    public required Well Well { get; init; }
    public required Counts AmplificationCount { get; init; }
    public required Counts ExtensionCount { get; init; }
    public required Counts IncubationCount { get; init; }
}
