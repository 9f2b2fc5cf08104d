/*
 * A block counts as failed if its negative-control or plate-control fail flag is set.
 */
namespace Lorlemex.NpxMap.QC;

public static class BlockQcStatusExtensions
{
    public static bool IsFailed(this BlockQCStatus blockQcStatus) =>
        blockQcStatus.HasFlag(BlockQCStatus.NegativeControlFail) ||
        blockQcStatus.HasFlag(BlockQCStatus.PlateControlFail);
}
