/*
 * Provides a fixed lookup from well index to an integer count. Wells 2 to 12 map to 1000 times
 * their index. Well 1 maps to 2000.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

public class SpecCountByWellIndex
{
    public Dictionary<WellIndex, int> Dict { get; set; }

    public SpecCountByWellIndex()
    {
        // Wells 13, 25, 37, 49, 61, 73 and 85 step by 12 and share the counts of wells 2 through
        // 8. Other indexes have no entry.
        Dict = new Dictionary<WellIndex, int>
        {
            {new WellIndex(1), 2000},
            {new WellIndex(2), 2000},
            {new WellIndex(13), 2000},
            {new WellIndex(3), 3000},
            {new WellIndex(25), 3000},
            {new WellIndex(4), 4000},
            {new WellIndex(37), 4000},
            {new WellIndex(5), 5000},
            {new WellIndex(49), 5000},
            {new WellIndex(6), 6000},
            {new WellIndex(61), 6000},
            {new WellIndex(7), 7000},
            {new WellIndex(73), 7000},
            {new WellIndex(8), 8000},
            {new WellIndex(85), 8000},
            {new WellIndex(9), 9000},
            {new WellIndex(10), 10000},
            {new WellIndex(11), 11000},
            {new WellIndex(12), 12000}
        };
    }
}
