/*
 * A [Flags] enum, so its values combine with bitwise OR. For example, 0x1 | 0x4 gives 5, which
 * sets both of those exclusions. None (0) sets no flag.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project.Proto;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Project;

[Flags]
public enum DatapointFilter
{
    None = 0,
    ExcludeEmptyWells = 0x1,
    ExcludeExcludedRunUnits = 0x2,
    ExcludeCategory2AssaysAndAbove = 0x4,
    ExcludeCategory1AssaysAndAbove = 0x8
}
