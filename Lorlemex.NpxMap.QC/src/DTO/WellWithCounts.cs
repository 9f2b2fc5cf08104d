using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC.DTO;

/// <summary>
/// A well of a block together with its total counts.
/// </summary>
public class WellWithCounts
{
    public required Block Block { get; init; }
    public required Well Well { get; init; }
    public required Counts Counts { get; init; }
}
