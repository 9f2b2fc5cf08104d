using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC.DTO;

/// <summary>
/// A plate control of a block whose internal controls deviate, with its QC status.
/// </summary>
public class PlateControlsWithWarnings
{
    public required Block Block { get; init; }
    public required Well Well { get; init; }
    public required SampleBlockQcStatus QcStatus { get; init; }
}
