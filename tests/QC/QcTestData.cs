/*
 * Builds in-memory fixtures for the QC tests: per-well counts for a block's three internal
 * controls and its regular assays, a lot whose controls carry limits, wells and a run unit. The
 * block's controls and the lot's controls are numbered 1, 2 and 3 with the same id patterns, so
 * each pair shares a forward barcode and id; regular assays start at number 10. PerformCountsQc
 * wraps a block and its wells in a run unit only to get the sample filters, then runs the block's
 * own counts QC with them.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Tests.QC;

/// <summary>
/// Small blocks, lots and run units for the QC tests, built in memory.
/// </summary>
internal static class QcTestData
{
    /// <summary>
    /// Both the lot-side controls and the block data use this block.
    /// </summary>
    internal const Lorlemex.NpxMap.Common.Block TestBlock = Lorlemex.NpxMap.Common.Block.Block_1;

    /// <summary>
    /// The number is zero-padded to five digits for every id, so 12 gives "FB100012", "OID00012"
    /// and "P00012"; counts are taken one per well in well order.
    /// </summary>
    internal static AssayData Assay(int number, IEnumerable<int> counts, AssayType type = AssayType.Assay) => new()
    {
        ForwardBarcode = new ForwardBarcode($"FB1{number:D5}"),
        LorlemexId = new LorlemexId($"OID{number:D5}"),
        AssayName = new AssayName($"A{number}"),
        AssayType = type,
        AssayCategory = AssayCategory.Included,
        UniprotId = new UniprotId($"P{number:D5}"),
        SystematicEffects = SystematicEffects.NA,
        Counts = counts.Select(c => new Counts(c)).ToList(),
    };

    /// <summary>
    /// One block with the given control counts per well and one regular assay per further array
    /// (its counts per well).
    /// </summary>
    internal static BlockData Block(int[] ext, int[] inc, int[] amp, params int[][] assays) => new()
    {
        Block = TestBlock,
        ExtCtrl = Assay(1, ext, AssayType.ExtensionControl),
        IncCtrl = Assay(2, inc, AssayType.IncubationControl),
        AmpCtrl = Assay(3, amp, AssayType.AmplificationControl),
        Assays = assays.Select((counts, i) => Assay(10 + i, counts)).ToList(),
        SampleBlockQcStatus = Enumerable.Repeat(SampleBlockQcStatus.NA, ext.Length).ToList(),
    };

    /// <summary>
    /// Shares the id patterns of Assay, so Control(…, 1, …) and Block's extension control both
    /// carry "FB100001" and "OID00001". The plate control lot factor is fixed at 0.
    /// </summary>
    private static ControlAssay Control(AssayType type, int number, double lower, double upper) => new()
    {
        AssayName = new AssayName($"Ctrl{number}"),
        LorlemexId = new LorlemexId($"OID{number:D5}"),
        UniprotId = new UniprotId($"P{number:D5}"),
        ForwardBarcode = new ForwardBarcode($"FB1{number:D5}"),
        ReverseBarcode = new ReverseBarcode($"RB1{number:D5}"),
        AssayType = type,
        AssayCategory = AssayCategory.Included,
        Block = TestBlock,
        PlateControlLotFactor = new PlateControlLotFactor(0),
        LowerLimit = new LowerLimit(lower),
        UpperLimit = new UpperLimit(upper),
    };

    /// <summary>
    /// A lot whose three internal controls accept a log2(control / total) between lower and upper.
    /// </summary>
    internal static Lot Lot(double lower = -20, double upper = 0) => new()
    {
        ProductType = ProductType.ExploreHT,
        Panel = Panel.Cardiometabolic,
        DarId = new DarId("D10001"),
        CorrelationAssays = [],
        BimodalAssays = [],
        CVAssays = [],
        ExtensionControls = [Control(AssayType.ExtensionControl, 1, lower, upper)],
        IncubationControls = [Control(AssayType.IncubationControl, 2, lower, upper)],
        AmplificationControls = [Control(AssayType.AmplificationControl, 3, lower, upper)],
        Assays = [],
        Version = new Version(1, 0, 0),
    };

    /// <summary>
    /// Well index and sample id follow the 1-based position, so the third type gives well 3 with id
    /// "S3".
    /// </summary>
    internal static List<Well> Wells(params SampleType[] sampleTypes) =>
        sampleTypes.Select((sampleType, i) => new Well
        {
            WellIndex = new WellIndex(i + 1),
            SampleId = new SampleId($"S{i + 1}"),
            SampleType = sampleType,
        }).ToList();

    /// <summary>
    /// The run unit gets a new RunUnitId and a fixed plate id, and holds the given wells as its
    /// samples.
    /// </summary>
    internal static RunUnitData RunUnit(List<Well> wells, params BlockData[] blocks) => new()
    {
        Info = new RunUnit { Id = new RunUnitId(), PlateId = new PlateId("Plate1"), Samples = wells },
        Blocks = [.. blocks],
    };

    /// <summary>
    /// Runs the counts QC of the block the way a run unit does, with filters made from the wells.
    /// </summary>
    internal static void PerformCountsQc(BlockData block, List<Well> wells, Lot lot)
    {
        // The run unit is built from the same wells as the block, so its filters line up with the
        // block's per-well counts.
        var runUnit = RunUnit(wells, block);
        // The arguments are the sample type of each well, then filters for negative controls,
        // plate controls, negative controls with empty wells, and plate controls with sample
        // controls, in that order.
        block.PerformCountsQc(lot, wells.Select(w => w.SampleType).ToList(),
            runUnit.GetSampleFilter(SampleType.NegativeControl),
            runUnit.GetSampleFilter(SampleType.PlateControl),
            runUnit.GetSampleFilter([SampleType.NegativeControl, SampleType.Empty]),
            runUnit.GetSampleFilter([SampleType.PlateControl, SampleType.SampleControl]));
    }

    /// <summary>
    /// Fill(3, 5) gives [5, 5, 5].
    /// </summary>
    internal static int[] Fill(int count, int value) => Enumerable.Repeat(value, count).ToArray();
}
