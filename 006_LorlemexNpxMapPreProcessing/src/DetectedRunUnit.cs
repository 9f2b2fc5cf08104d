using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.PreProcessing
{
    /// <summary>
    /// One index plate found in a run, together with its barcode counts and the panel estimated for
    /// it.
    /// </summary>
    public class DetectedRunUnit
    {
        public CountsData CountsData { get; set; } = new();
        public int TotalNumCounts { get; set; }
        public int NumDetectedControlAssays { get; set; }

        public bool Detected { get; set; }
        public Panel EstimatedPanel { get; set; }
        public required SequenceSet SequenceSet { get; set; }

        /// <summary>
        /// Plate A is P4 and plate B is P5.
        /// </summary>
        public bool IsIndexPlateA() => SequenceSet.IndexPlate == IndexPlateName.P4;
        public bool IsIndexPlateB() => SequenceSet.IndexPlate == IndexPlateName.P5;

        public IndexPlateName GetIndexPlate() => SequenceSet.IndexPlate;
    }
}
