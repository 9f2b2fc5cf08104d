/*
 * Builds projects in a temporary folder through a ProjectFactory whose panel service holds one
 * Explore3072 lot. That lot has only its three internal controls. A saved project gets one plate
 * layout, one run unit and a comment, and is then reloaded to check what survives: run unit data,
 * per-file and project checksums, and the state rules. Those rules run from Draft to Unlocked to
 * Locked, after which saving or advancing is refused.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;
using Lorlemex.NpxMap.QC;
using Microsoft.Extensions.Logging.Abstractions;

namespace Lorlemex.NpxMap.Tests.Project;

/// <summary>
/// A project folder (project.oep, checksum.txt, data/, counts/) saved and loaded again, its
/// checksums and its state rules (legacy migration: LegacyMigrationTests).
/// </summary>
public class ProjectTests : IDisposable
{
    /// <summary>
    /// Each test gets its own folder, which Dispose deletes recursively.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("npx-project-").FullName;
    private readonly PanelService _panelService = new(NullLogger<PanelService>.Instance);
    private readonly ProjectFactory _factory;

    public ProjectTests()
    {
        // The lot is loaded before the factory is built, so the factory and CreateRunUnit both see
        // this panel service and its Version.
        _panelService.LoadPanelData([CreateLot()]);
        _factory = new ProjectFactory(_panelService, NullLogger<ProjectFactory>.Instance);
    }

    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>
    /// The lot, plate layout and run unit all use the same DAR and plate id.
    /// </summary>
    private static readonly DarId Dar = new("D200");
    private static readonly PlateId Plate = new("P1");

    /// <summary>
    /// Ids and barcodes are derived from the id: OID00001 gives UniprotId P00001 and barcodes
    /// FB0001 and RB0001.
    /// </summary>
    private static ControlAssay Control(AssayType type, string name, string id) => new()
    {
        AssayName = new AssayName(name),
        LorlemexId = new LorlemexId(id),
        UniprotId = new UniprotId("P" + id[3..]),
        ForwardBarcode = new ForwardBarcode("FB" + id[^4..]),
        ReverseBarcode = new ReverseBarcode("RB" + id[^4..]),
        AssayType = type,
        AssayCategory = AssayCategory.Included,
        Block = Block.B,
        PlateControlLotFactor = new PlateControlLotFactor(1.0),
        LowerLimit = new LowerLimit(-1.5),
        UpperLimit = new UpperLimit(2.5),
    };

    /// <summary>
    /// The lot has no regular or QC assay lists, only one extension, one incubation and one
    /// amplification control.
    /// </summary>
    private static Lot CreateLot() => new()
    {
        ProductType = ProductType.Explore3072,
        Panel = Panel.Inflammation,
        DarId = Dar,
        CorrelationAssays = [],
        BimodalAssays = [],
        CVAssays = [],
        ExtensionControls = [Control(AssayType.ExtensionControl, "Ext Ctrl", "OID00001")],
        IncubationControls = [Control(AssayType.IncubationControl, "Inc Ctrl", "OID00002")],
        AmplificationControls = [Control(AssayType.AmplificationControl, "Amp Ctrl", "OID00003")],
        Assays = [],
        Version = SoftwareInformation.Current.Version,
    };

    /// <summary>
    /// Three wells at indexes 1 to 3; the third is a plate control.
    /// </summary>
    private static List<Well> Wells() =>
    [
        new Well { WellIndex = new WellIndex(1), SampleId = new SampleId("S1"), SampleType = SampleType.Sample },
        new Well { WellIndex = new WellIndex(2), SampleId = new SampleId("S2"), SampleType = SampleType.Sample },
        new Well { WellIndex = new WellIndex(3), SampleId = new SampleId("PC1"), SampleType = SampleType.PlateControl },
    ];

    /// <summary>
    /// Each assay has two wells of values, where the second NPX is the first plus 1 (4.5 gives 4.5
    /// and 5.5). Only regular assays get an IntraCV; controls keep null.
    /// </summary>
    private static AssayData Assay(string id, AssayType type, float npx) => new()
    {
        ForwardBarcode = new ForwardBarcode("FB" + id[^4..]),
        LorlemexId = new LorlemexId(id),
        AssayName = new AssayName("A" + id),
        AssayType = type,
        AssayCategory = AssayCategory.Included,
        UniprotId = new UniprotId("P" + id[3..]),
        SystematicEffects = default,
        NpxPcNorm = [new NpxPcNorm(npx), new NpxPcNorm(npx + 1)],
        Counts = [new Counts(10), new Counts(20)],
        IntraCV = type == AssayType.Assay ? new IntraCV(0) : null,
    };

    /// <summary>
    /// The metadata Id repeats the run unit Id, and the version pairs the normalisation and QC
    /// specification with the panel service's data version.
    /// </summary>
    private RunUnitResult CreateRunUnit(RunUnitId id) => new()
    {
        RunUnitData = new RunUnitData
        {
            Info = new RunUnit
            {
                Version = new RunUnitVersion(LorlemexVersion.NormalizationAndQcSpecification, _panelService.Version),
                Id = id,
                DarId = Dar,
                Panel = Panel.Inflammation,
                PlateId = Plate,
                Included = true,
                Samples = Wells(),
                Metadata = new RunUnitMetadata
                {
                    Id = id,
                    RunId = "RUN1",
                    RunIdentifier = "FC1",
                    ExperimentName = "Experiment",
                    CountsFileName = "counts.csv",
                    LibraryNumber = 1,
                    IndexPlate = new IndexPlate(IndexPlateName.IndexPlate1, new IndexListVersion(1)),
                    PreProcessingSoftware = new PreProcessingSoftware("ngs2counts", "1.0"),
                    MatchedCounts = 30,
                    Reads = 40,
                },
            },
            Blocks =
            [
                new BlockData
                {
                    // One block with three per-sample count totals, one for each of the three
                    // wells.
                    Block = Block.B,
                    ExtCtrl = Assay("OID00001", AssayType.ExtensionControl, 1),
                    IncCtrl = Assay("OID00002", AssayType.IncubationControl, 2),
                    AmpCtrl = Assay("OID00003", AssayType.AmplificationControl, 3),
                    Assays = [Assay("OID21234", AssayType.Assay, 4.5f)],
                    CountsPerSample = [new Counts(100), new Counts(200), new Counts(300)],
                },
            ],
        },
        Counts = new CountsData([new CountsRow { SampleIndex = new SampleIndex(new WellIndex(1)), ForwardBarcode = "FB1234", Count = 10 }]),
    };

    /// <summary>A saved project with one plate layout and one run unit.</summary>
    private (string Path, RunUnitId Id) SavedProject()
    {
        var path = Path.Combine(_dir, "project");
        var project = _factory.Create(ProductType.Explore3072, path);
        project.ImportPlateLayout(new PlateLayout(Plate, Wells()));
        var id = new RunUnitId();
        project.ImportRunUnit(CreateRunUnit(id));
        project.ProjectInformation.AddComment(ProjectComment.Create(new Comment("first comment")));
        project.Save();
        return (path, id);
    }

    [Fact]
    public void ProjectIsSavedAndLoadedWithRunUnitsCommentsAndState()
    {
        var (path, id) = SavedProject();
        // A save writes the project file, its checksum file, and one data file and one counts file
        // per run unit.
        Assert.True(File.Exists(path.ProjectFile()));
        Assert.True(File.Exists(path.HashFile()));
        Assert.True(File.Exists(id.DataFile(path)));
        Assert.True(File.Exists(id.CountsFile(path)));

        var loaded = _factory.Load(path);
        // A freshly created and saved project is still in Draft.
        Assert.Equal(ProjectState.Draft, loaded.ProjectState);
        Assert.Equal(ProductType.Explore3072, loaded.ProductType);
        Assert.Equal([Plate], loaded.PlateLayouts().Select(x => x.PlateId));
        var runUnit = Assert.Single(loaded.RunUnits());
        Assert.Equal((id, Dar, Panel.Inflammation, true), (runUnit.Id, runUnit.DarId, runUnit.Panel, runUnit.Included));
        Assert.Equal("FC1", runUnit.Metadata!.RunIdentifier);
        Assert.Equal(["S1", "S2", "PC1"], runUnit.Samples.Select(x => x.SampleId.Value));
        Assert.Equal("first comment", Assert.Single(loaded.ProjectInformation.Comments).Comment.Value);
        Assert.NotEmpty(loaded.History.Events);

        // The run unit data is read from its own file only here; this is where the per-file
        // checksum is checked.
        var data = loaded.GetRunUnitData(id);
        var block = Assert.Single(data.Blocks);
        Assert.Equal(Block.B, block.Block);
        Assert.Equal([100, 200, 300], block.CountsPerSample.Select(x => x.Value));
        var assay = Assert.Single(block.GetNonControlAssays(true));
        Assert.Equal(("OID21234", 4.5, 5.5), (assay.LorlemexId.Value, assay.NpxPcNorm[0].Value, assay.NpxPcNorm[1].Value));
        // IntraCV was set to 0 because the assay is a regular Assay.
        Assert.Equal(0, assay.IntraCV!.Value.Value);
        Assert.Null(block.AmpCtrl.IntraCV);

        // Only a state transition is pending, so a project out of Draft saves; the state survives a reload.
        loaded.AdvanceState(ProjectState.Unlocked);
        loaded.Save();
        Assert.Equal(ProjectState.Unlocked, _factory.Load(path).ProjectState);
    }

    [Fact]
    public void ChecksumMismatchIsReported()
    {
        var (path, id) = SavedProject();

        // Corrupting a data file does not stop Load; the error only appears when that run unit's
        // data is read.
        File.AppendAllText(id.DataFile(path), "x");
        var project = _factory.Load(path);
        Assert.Throws<CheckSumValidationException>(() => project.GetRunUnitData(id));

        // A wrong project checksum makes Load itself throw.
        File.WriteAllText(path.HashFile(), "0000");
        Assert.Throws<ProjectSignatureException>(() => _factory.Load(path));
    }

    [Fact]
    public void FinalizedProjectRefusesChanges()
    {
        var (path, _) = SavedProject();
        var project = _factory.Load(path);
        // Two steps take the project from Draft to Locked, with Unlocked in between.
        project.AdvanceState(ProjectState.Unlocked);
        project.AdvanceState(ProjectState.Locked);
        project.Save();

        var finalized = _factory.Load(path);
        Assert.Equal(ProjectState.Locked, finalized.ProjectState);
        // Adding a comment to a locked project succeeds in memory; the refusal comes at Save.
        finalized.ProjectInformation.AddComment(ProjectComment.Create(new Comment("late comment")));
        Assert.Throws<ProjectException>(() => finalized.Save());
        // A locked project also cannot move on to Analyzed.
        Assert.Throws<ProjectStateException>(() => finalized.AdvanceState(ProjectState.Analyzed));
    }
}
