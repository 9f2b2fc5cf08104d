/*
 * Carries one index plate's counts and detection results; every plate helper reads
 * SequenceSet.IndexPlate, which is why SequenceSet is required at construction.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.PreProcessing
{
    public class DetectedRunUnit
    {
        public CountsData CountsData { get; set; } = new();
        public int TotalNumCounts { get; set; }
        /// <summary>
        /// When this is zero, InMemoryNgsRunFolder marks the unit's metadata as
        /// IncludedDueToExpansion.
        /// </summary>
        public int NumDetectedControlAssays { get; set; }

        public bool Detected { get; set; }
        public Panel EstimatedPanel { get; set; }
        public required SequenceSet SequenceSet { get; set; }

        /// <summary>
        /// Plate A is IndexPlateA and plate B is IndexPlateB.
        /// </summary>
        public bool IsIndexPlateA() => SequenceSet.IndexPlate == IndexPlateName.IndexPlateA;
        public bool IsIndexPlateB() => SequenceSet.IndexPlate == IndexPlateName.IndexPlateB;

        public IndexPlateName GetIndexPlate() => SequenceSet.IndexPlate;
    }
}
