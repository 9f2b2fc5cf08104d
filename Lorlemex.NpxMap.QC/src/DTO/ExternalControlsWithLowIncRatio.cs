using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC.DTO;

/// <summary>
/// A control well of a block that failed on a low incubation control ratio.
/// </summary>
public record ExternalControlsWithLowIncRatio(Block Block, Well Well);
