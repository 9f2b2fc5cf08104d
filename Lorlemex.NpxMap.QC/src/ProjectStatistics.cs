/*
 * Holds QC statistics for a project as nested dictionaries. A project maps each DarId to its lot
 * statistics, which hold per-assay CVs, per-block means and per-plate intra-CV means keyed by
 * block.
 */
using System.Collections.Generic;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC
{
    public class ProjectStatistics : Dictionary<DarId, LotStatistics>
    {
    }

    public class LotStatistics
    {
        public readonly Dictionary<LorlemexId, AssayStatistics> AssayCVs = new();

        public readonly Dictionary<Block, BlockStatistics> BlockStatistics = new();

        /// <summary>
        /// Unlike the two dictionaries above, this field is not readonly, so the whole map can be
        /// replaced and not only its entries.
        /// </summary>
        public Dictionary<PlateId, PlateStatistics> PlateStatistics = new();

        public double InterCVPcMean { get; set; }

        public double InterCVIntMean { get; set; }

        public double IntraCVMean { get; set; }
    }

    public class BlockStatistics
    {
        public required double InterCVPcMean { get; set; }

        public required double InterCVIntMean { get; set; }

        public required double IntraCVMean { get; set; }
    }

    public class AssayStatistics
    {
        public required InterCV InterCVPc { get; set; }

        public required InterCV InterCVInt { get; set; }
    }

    public class PlateStatistics
    {
        public required Dictionary<Block, PlateIntraCvMean> IntraCvMeans { get; init; }
    }

    public class PlateIntraCvMean
    {
        public required double IntraCvMean { get; init; }
    }
}
