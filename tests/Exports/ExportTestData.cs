/*
 * Builds a small fixed data set for the export tests whose exported values can be predicted by
 * hand. It consists of a lot for one Explore HT block with three control assays and five assays, a
 * twelve-well plate, and counts computed from the well and the assay. Tests call Lot once and pass
 * that lot to both PanelService and RunUnit, so the panel lookups during export and the run unit's
 * assays come from the same definition.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;
using Microsoft.Extensions.Logging.Abstractions;

namespace Lorlemex.NpxMap.Tests.Exports;

/// <summary>
/// One Explore HT run unit (block 1: three controls, four included assays, one excluded) on a small
/// plate, made from counts through the QC the way the program makes it.
/// </summary>
internal static class ExportTestData
{
    /// <summary>
    /// The lot's data analysis reference id, which exported rows carry as DataAnalysisRefID.
    /// </summary>
    internal static readonly DarId DarId = new("D10001");

    /// <summary>
    /// Well types in plate order: six samples, two negative controls, three plate controls, one
    /// sample control.
    /// </summary>
    internal static readonly SampleType[] WellTypes =
    [
        SampleType.Sample, SampleType.Sample, SampleType.Sample, SampleType.Sample, SampleType.Sample, SampleType.Sample,
        SampleType.NegativeControl, SampleType.NegativeControl,
        SampleType.PlateControl, SampleType.PlateControl, SampleType.PlateControl, SampleType.SampleControl,
    ];

    /// <summary>
    /// These are the three controls of Lot plus its five assays. Multiplied by the twelve wells of
    /// WellTypes, this gives the 96 rows the export tests expect.
    /// </summary>
    internal const int AssaysPerBlock = 3 + 5; // controls + included and excluded assays

    /// <summary>
    /// Control numbers 1 to 3 give ids such as OID00001, which stay apart from the assay ids from
    /// OID00010 up. Each control is included, sits in block 1, has limits from -20 to 0 and has lot
    /// factor 0.
    /// </summary>
    private static ControlAssay Control(AssayType type, int number) => new()
    {
        AssayName = new AssayName($"Ctrl{number}"),
        LorlemexId = new LorlemexId($"OID{number:D5}"),
        UniprotId = new UniprotId($"P{number:D5}"),
        ForwardBarcode = new ForwardBarcode($"FB1{number:D5}"),
        ReverseBarcode = new ReverseBarcode($"RB1{number:D5}"),
        AssayType = type,
        AssayCategory = AssayCategory.Included,
        Block = Block.Block_1,
        PlateControlLotFactor = new PlateControlLotFactor(0),
        LowerLimit = new LowerLimit(-20),
        UpperLimit = new UpperLimit(0),
    };

    /// <summary>
    /// The number builds every id. For example, 11 gives A11, OID00011, P00011, FB100011 and
    /// RB100011. Each assay here has lot factor 0.5 and no limits set.
    /// </summary>
    private static Assay Assay(int number, AssayCategory category = AssayCategory.Included) => new()
    {
        AssayName = new AssayName($"A{number}"),
        LorlemexId = new LorlemexId($"OID{number:D5}"),
        UniprotId = new UniprotId($"P{number:D5}"),
        ForwardBarcode = new ForwardBarcode($"FB1{number:D5}"),
        ReverseBarcode = new ReverseBarcode($"RB1{number:D5}"),
        AssayType = AssayType.Assay,
        AssayCategory = category,
        Block = Block.Block_1,
        PlateControlLotFactor = new PlateControlLotFactor(0.5),
    };

    /// <summary>
    /// Only A10 and A11 are listed as CV assays, and the correlation and bimodal lists are empty.
    /// A14 is the one excluded assay.
    /// </summary>
    internal static Lot Lot() => new()
    {
        ProductType = ProductType.ExploreHT,
        Panel = Panel.Block_1,
        DarId = DarId,
        CorrelationAssays = [],
        BimodalAssays = [],
        CVAssays = [new AssayName("A10"), new AssayName("A11")],
        ExtensionControls = [Control(AssayType.ExtensionControl, 1)],
        IncubationControls = [Control(AssayType.IncubationControl, 2)],
        AmplificationControls = [Control(AssayType.AmplificationControl, 3)],
        Assays = [Assay(10), Assay(11), Assay(12), Assay(13), Assay(14, AssayCategory.Excluded)],
        Version = new Version(1, 0, 0),
    };

    internal static PanelService PanelService(Lot lot)
    {
        var panelService = new PanelService(NullLogger<PanelService>.Instance);
        // Loads just this lot into the service that the exports use to look up panel and assay
        // details.
        panelService.LoadPanelData([lot]);
        return panelService;
    }

    internal static ProjectMetadataDto ProjectMetadata() => new()
    {
        ProjectName = new ProjectName("Export_Test"),
        ProductType = ProductType.ExploreHT,
        NormalizationType = NormalizationType.PlateControl,
        Annotations = [],
    };

    /// <summary>
    /// Counts rise with the well and the assay; negative controls read low for the assays.
    /// </summary>
    internal static RunUnitData RunUnit(Lot lot)
    {
        // Well indices run from 1 to 12 and sample ids from S1 to S12, in WellTypes order.
        var wells = WellTypes.Select((type, i) => new Well
        {
            WellIndex = new WellIndex(i + 1),
            SampleId = new SampleId($"S{i + 1}"),
            SampleType = type,
        }).ToList();
        // There is one counts row for every assay of the lot and every well, keyed by the assay's
        // forward barcode. Controls get 5000 plus 10 per well index, and assays in
        // negative-control wells get 50. Otherwise the count is 1000 + 37 × well index + 101 × the
        // digits after "OID"; for A11 in well 2 that is 1000 + 74 + 1111 = 2185.
        var counts = new CountsData(lot.AllAssays().SelectMany(assay => wells.Select(well => new CountsRow
        {
            SampleIndex = new SampleIndex(well.WellIndex),
            ForwardBarcode = assay.ForwardBarcode.Value,
            Count = assay.AssayType != AssayType.Assay ? 5000 + 10 * well.WellIndex.Value
                : well.SampleType == SampleType.NegativeControl ? 50
                : 1000 + 37 * well.WellIndex.Value + 101 * int.Parse(assay.LorlemexId.Value[3..]),
        })));
        // RunId is a new GUID on every call. The other run fields are fixed values.
        var metadata = new RunUnitMetadata
        {
            Id = new RunUnitId(),
            RunId = Guid.NewGuid().ToString(),
            RunIdentifier = "HHCYVDRXY",
            ExperimentName = "Export test",
            LibraryNumber = 1,
            IndexPlate = new IndexPlate(ProductType.ExploreHT, IndexPlateName.IndexPlateA, new IndexPlateVersion(1)),
            PreProcessingSoftware = new PreProcessingSoftware("NPX Map CLI", "1.0.0"),
            PreProcessingRunTimestamp = new DateTime(2026, 1, 1, 2, 0, 0),
        };
        // Create receives the lot, a layout of plate Plate1 with these wells, the counts and the
        // metadata together.
        return RunUnitData.Create(lot, new PlateLayout(new PlateId("Plate1"), wells), counts, metadata);
    }
}
