/*
 * Pairs a run unit's data with its counts, both required at initialization.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Project;

public class RunUnitResult
{
    public required RunUnitData RunUnitData { get; init; }
    public required CountsData Counts { get; init; }
}
