using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC.DTO;

/// <summary>
/// A negative control or empty well of a block that reads like a sample.
/// </summary>
public class NegativeControlAndEmptyWithFails
{
    public required Block Block { get; init; }
    public required Well Well { get; init; }
}
