/*
 * Builds panel data archives in memory, writes them with FileOperations and reads them back
 * through PanelService, checking what the service exposes and which archives it refuses. Control
 * and CreateLot build one lot with one control of each kind and a single assay, and Configuration
 * wraps lots, keyed by DarId, with a version and a minimum version. Each test writes archive.dat
 * into its own temporary directory, so the fact and the two theory cases never share a file.
 */
using Lorlemex.NpxMap.Common;
using Microsoft.Extensions.Logging.Abstractions;

namespace Lorlemex.NpxMap.Tests.Common;

/// <summary>
/// A panel data archive written by FileOperations is read back through PanelService.
/// </summary>
public class PanelDataArchiveTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("npx-archive-").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>
    /// A barcode starting with 1IC gets the UniProt id INC1, and any other barcode is reused as the
    /// id; the forward and reverse barcodes get FB and RB prefixes.
    /// </summary>
    private static ControlAssay Control(AssayType type, string name, string id, string barcode, Block block) => new()
    {
        AssayName = new AssayName(name),
        LorlemexId = new LorlemexId(id),
        UniprotId = new UniprotId(barcode.StartsWith("1IC") ? "INC1" : barcode),
        ForwardBarcode = new ForwardBarcode("FB" + barcode),
        ReverseBarcode = new ReverseBarcode("RB" + barcode),
        AssayType = type,
        AssayCategory = AssayCategory.Included,
        Block = block,
        PlateControlLotFactor = new PlateControlLotFactor(1.0),
        LowerLimit = new LowerLimit(-1.5),
        UpperLimit = new UpperLimit(2.5),
    };

    /// <summary>
    /// The lot's only assay is NotInProduct, so default selection returns nothing while
    /// AllWithCounts returns it. IL8 is listed as a CV assay without being one of the assays.
    /// </summary>
    private static Lot CreateLot(ProductType product, Panel panel, string darId, Block block) => new()
    {
        ProductType = product,
        Panel = panel,
        DarId = new DarId(darId),
        CorrelationAssays = [new AssayName("IL6")],
        BimodalAssays = [],
        CVAssays = [new AssayName("IL8")],
        ExtensionControls = [Control(AssayType.ExtensionControl, "Ext Ctrl", "OID00001", "EXT1", block)],
        IncubationControls = [Control(AssayType.IncubationControl, "Inc Ctrl", "OID00002", "1IC001", block)],
        AmplificationControls = [Control(AssayType.AmplificationControl, "Amp Ctrl", "OID00003", "AMP1", block)],
        Assays =
        [
            new Assay
            {
                AssayName = new AssayName("IL6"),
                LorlemexId = new LorlemexId("OID20001"),
                UniprotId = new UniprotId("P05231"),
                ForwardBarcode = new ForwardBarcode("FB1234"),
                ReverseBarcode = new ReverseBarcode("RB1234"),
                AssayType = AssayType.Assay,
                AssayCategory = AssayCategory.NotInProduct,
                Block = block,
                PlateControlLotFactor = new PlateControlLotFactor(0.75),
            },
        ],
        Version = SoftwareInformation.Current.Version,
    };

    /// <summary>
    /// ToDictionary throws if two lots share a DarId.
    /// </summary>
    private static ProductConfiguration Configuration(Version version, Version minimum, params Lot[] lots) => new()
    {
        Version = version,
        MinimumVersion = minimum,
        Lots = lots.ToDictionary(x => x.DarId),
    };

    [Fact]
    public void ArchiveWrittenByFileOperationsIsReadBackThroughPanelService()
    {
        var version = SoftwareInformation.Current.Version;
        var file = Path.Combine(_dir, "archive.dat");
        FileOperations.WritePanelDataArchive(file,
        [
            Configuration(version, version, CreateLot(ProductType.ExploreHT, Panel.Block_3, "D100", Block.Block_3)),
            Configuration(version, version, CreateLot(ProductType.Explore3072, Panel.Inflammation, "D200", Block.B)),
        ]);

        var service = new PanelService(NullLogger<PanelService>.Instance);
        // Loading without a product type makes both configurations in the file available, one per
        // product.
        service.LoadPanelData(new FileInfo(file));

        Assert.Equal([ProductType.Explore3072, ProductType.ExploreHT], service.AvailableProducts().Order());
        Assert.Equal(version, service.Version);

        // Only the single lot of this product and panel is returned.
        var lot = Assert.Single(service.AvailableLots(ProductType.ExploreHT, Panel.Block_3));
        Assert.Equal(new DarId("D100"), lot.DarId);
        Assert.Equal(Block.Block_3, lot.ExtensionControl(Block.Block_3).Block);
        Assert.Equal(2.5, lot.AmplificationControl(Block.Block_3).UpperLimit.Value);
        Assert.Equal("Inc Ctrl", lot.IncubationControl(Block.Block_3).AssayName.Value);
        var assay = Assert.Single(lot.NonControlAssays(Block.Block_3, AssaySelection.AllWithCounts));
        Assert.Equal(("IL6", "FB1234", 0.75, AssayCategory.NotInProduct),
            (assay.AssayName.Value, assay.ForwardBarcode.Value, assay.PlateControlLotFactor.Value, assay.AssayCategory));
        // Without AllWithCounts, the NotInProduct assay is left out.
        Assert.Empty(lot.NonControlAssays(Block.Block_3));
        Assert.True(lot.IsCVAssay(new AssayName("IL8")));

        Assert.Equal(Panel.Inflammation, service.Lot(new DarId("D200")).Panel);
        // Looking up a DarId that no loaded lot has throws.
        Assert.Throws<ExploreException>(() => service.Lot(new DarId("D999")));

        var single = new PanelService(NullLogger<PanelService>.Instance);
        // Loading by product type exposes only that product, and asking for a product the archive
        // does not hold throws.
        single.LoadPanelData(ProductType.Explore3072, new FileInfo(file));
        Assert.Equal([ProductType.Explore3072], single.AvailableProducts());
        Assert.Throws<ExploreException>(() => single.LoadPanelData(ProductType.Reveal, new FileInfo(file)));
    }

    /// <summary>
    /// The archive version check: the software must be at least the minimum version, and the
    /// archive no older (major.minor) than the software.
    /// </summary>
    [Theory]
    [InlineData(0, 1)]  // minimum version one minor above the software
    [InlineData(-1, 0)] // archive one major version older than the software
    public void ArchiveOutsideTheSoftwareVersionRangeIsRefused(int archiveMajorOffset, int minimumMinorOffset)
    {
        // With software 2.3.1, case (0, 1) gives archive 2.3.1 and minimum 2.4.0, which is above
        // the software. Case (-1, 0) gives archive 1.3.1 and minimum 0.3.0, so only the archive's
        // age can refuse it.
        var current = SoftwareInformation.Current.Version;
        var archiveVersion = new Version(current.Major + archiveMajorOffset, current.Minor, current.Build);
        var minimum = new Version(archiveMajorOffset < 0 ? 0 : current.Major, current.Minor + minimumMinorOffset, 0);

        var file = Path.Combine(_dir, "archive.dat");
        FileOperations.WritePanelDataArchive(file,
            [Configuration(archiveVersion, minimum, CreateLot(ProductType.Reveal, Panel.Reveal, "D300", Block.Reveal))]);

        var service = new PanelService(NullLogger<PanelService>.Instance);
        Assert.Throws<ExploreException>(() => service.LoadPanelData(new FileInfo(file)));
        // VerifyPanelData refuses the same archive that LoadPanelData refuses.
        Assert.Throws<ExploreException>(() => service.VerifyPanelData(new FileInfo(file)));
    }
}
