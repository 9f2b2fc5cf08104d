/*
 * Builds a legacy project folder from counts made by the command-line tool, migrates it with
 * `project migrate`, and reloads it to check the fields, wells, run unit and history carried over.
 * It then builds the same project with create, add-plate-layout and add-run, and checks that both
 * export the same NPX CSV. A second test shows that editing the legacy file after its checksum
 * makes migration throw. The helpers share one temporary folder and must run in order:
 * GenerateCounts writes Plate1.csv and the run folder that WriteLegacyFolder and the add-run steps
 * read.
 */
using System.Text.Json;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;
using Lorlemex.NpxMap.Tests.Cli;
using Microsoft.Extensions.Logging.Abstractions;

namespace Lorlemex.NpxMap.Tests.Project;

/// <summary>
/// A legacy project folder (project.explore, a camel-cased JSON document, checksum.txt, the
/// lower-case hex SHA-256 of that file, and the counts file each panel names) made here from the
/// counts `generate explore-3072` writes, migrated with `project migrate` and exported.
/// </summary>
public sealed class LegacyMigrationTests : IDisposable
{
    /// <summary>
    /// Used both as the panel key and as the panel's id in the run metadata; the migrated run unit
    /// is expected to carry this same GUID as its RunUnitId.
    /// </summary>
    private const string PanelId = "6f1c2a8e-3b4d-4e5f-8a9b-0c1d2e3f4a5b";
    private const string LayoutId = "1a2b3c4d-5e6f-4a1b-9c2d-3e4f5a6b7c8d";

    /// <summary>
    /// Each test instance gets its own fresh temporary folder, and Dispose deletes it recursively.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("legacy-project-").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    private string PathOf(string name) => Path.Join(_dir, name);

    /// <summary>npx-map-cli with NPX_MAP_PANEL_DATA_ARCHIVE set to the archive made here.</summary>
    private CliRunner.Result Run(params string[] args) =>
        CliRunner.RunProgram(typeof(Lorlemex.NpxMap.Cli.Program).Assembly.Location, PathOf("panel.dat"), args);

    /// <summary>
    /// Fails the test unless the tool exits with 0, and puts its error and output into the failure
    /// message; the output is returned for callers that need the printed text.
    /// </summary>
    private string Ok(params string[] args)
    {
        var result = Run(args);
        Assert.True(result.ExitCode == 0, result.Error + result.Output);
        return result.Output;
    }

    /// <summary>
    /// The $$ raw string leaves single braces literal, so only the doubled-brace holes are filled
    /// in. The same wells JSON is used for the plate layout and for the panel's samples. The name
    /// contains a space and a '#', which the migration rewrites.
    /// </summary>
    private static string LegacyProject(string wells) => $$"""
        {
          "name": "Liver study #2",
          "type": "Explore3072",
          "sampleType": "Plasma",
          "customerName": "Ada Lovelace",
          "customerEmail": "ada@example.org",
          "comment": "Imported from the old tool",
          "finalized": true,
          "plateLayouts": {
            "{{LayoutId}}": { "plateName": "Plate1", "wells": {{wells}} }
          },
          "panels": {
            "{{PanelId}}": {
              "panelId": "{{PanelId}}",
              "panelType": "Inflammation",
              "lotNr": "Inflammation1",
              "plateName": "Plate1",
              "included": true,
              "samples": {{wells}}
            }
          },
          "runMetadata": [
            {
              "flowcellId": "FC0001",
              "experimentName": "",
              "instrumentType": "NovaSeq 6000",
              "instrumentId": "A00001",
              "preProcessingRunTimestamp": "2021-05-01T10:00:00Z",
              "preProcessingVersion": "4.0.0",
              "flowcellType": "S1",
              "flowcellSide": "A",
              "sequencingRecipeName": "recipe",
              "panels": [
                {
                  "id": "{{PanelId}}",
                  "indexPlate": "1",
                  "sampleIndexVersion": 1,
                  "countsFileName": "counts.csv",
                  "libraryNumber": 1,
                  "estimatedPanelType": "Inflammation",
                  "matchedCounts": 1000,
                  "reads": 2000,
                  "readsPf": 1500
                }
              ]
            }
          ],
          "events": [
            { "timestamp": "2021-05-02T08:00:00Z", "user": { "id": "u1", "name": "Old user" }, "reason": "Project created" }
          ]
        }
        """;

    /// <summary>
    /// The panel archive is loaded only when a path is given; the checksum test builds its factory
    /// without one.
    /// </summary>
    private static ProjectFactory Factory(string? archive = null)
    {
        var panelService = new PanelService(NullLogger<PanelService>.Instance);
        if (archive != null) panelService.LoadPanelData(new FileInfo(archive));
        return new ProjectFactory(panelService, NullLogger<ProjectFactory>.Instance);
    }

    /// <summary>
    /// An archive from assay lists (lot Inflammation1 of 20 assays a block, so the generated
    /// blocks pass QC), the layout Plate1.csv of index plate 1 and its counts from
    /// `generate explore-3072`; returns the run folder.
    /// </summary>
    private string GenerateCounts()
    {
        // This must come first, because the generate commands below use the archive it builds.
        GeneratorTests.PanelArchive(_dir, 20);
        // The layout text printed by the tool is saved as Plate1.csv, which both the legacy wells
        // and the add-plate-layout step read later.
        File.WriteAllText(PathOf("Plate1.csv"), Ok("generate", "plate-layout", "--index-plate", "1", "-s", "1"));
        Ok("generate", "explore-3072", "-o", PathOf("run"), "--plate-1", PathOf("Plate1.csv"), "--panels", "Inflammation", "-s", "1");
        // The run folder is the directory of the one run_metadata.json under run, at any depth;
        // Single throws if there is none or more than one.
        return Path.GetDirectoryName(Directory.GetFiles(PathOf("run"), "run_metadata.json", SearchOption.AllDirectories).Single())!;
    }

    /// <summary>The legacy folder; its wells are those of Plate1.csv under their legacy type names.</summary>
    private string WriteLegacyFolder(string? runFolder = null)
    {
        var folder = Directory.CreateDirectory(PathOf("legacy")).FullName;
        // Without a run folder the wells list is empty, and the JSON becomes []. Otherwise the
        // header row is skipped and each row is split on ';' into well id, sample name and type.
        // SAMPLE_CONTROL becomes Control, and other types become capitalised words joined
        // together, for example NEGATIVE_CONTROL becomes NegativeControl.
        IEnumerable<object> wells = runFolder == null ? [] : File.ReadAllLines(PathOf("Plate1.csv")).Skip(1).Select(line => line.Split(';'))
            .Select(x => new { wellId = x[0], sampleName = x[1], sampleType = x[2] == "SAMPLE_CONTROL"
                ? "Control" : string.Concat(x[2].Split('_').Select(w => w[0] + w[1..].ToLowerInvariant())) });
        File.WriteAllText(folder.LegacyProjectFile(), LegacyProject(JsonSerializer.Serialize(wells)));
        // The checksum is written after the project file and hashes its final content; changing
        // that file afterwards breaks the match.
        File.WriteAllText(folder.HashFile(), new FileInfo(folder.LegacyProjectFile()).ComputeSha256Hash());
        // The single generated counts_*.csv is copied under the name counts.csv, the
        // countsFileName the legacy panel metadata points to.
        if (runFolder != null) File.Copy(Directory.GetFiles(runFolder, "counts_*.csv").Single(), Path.Join(folder, "counts.csv"));
        return folder;
    }

    [Fact]
    public void LegacyProjectIsMigratedAndExportsTheNpxOfItsCounts()
    {
        var runFolder = GenerateCounts();
        Ok("project", "migrate", "-i", WriteLegacyFolder(runFolder), "-o", PathOf("migrated"));
        var project = Factory(PathOf("panel.dat")).Load(PathOf("migrated"));

        Assert.Equal(ProductType.Explore3072, project.ProductType);
        Assert.Equal(ProjectState.Locked, project.ProjectState);
        // The migration removed the space and the '#' from the legacy name "Liver study #2".
        Assert.Equal("Liverstudy2", project.ProjectInformation.ProjectName.Value);
        Assert.Equal("Plasma", project.ProjectInformation.SampleMatrix?.Value);
        Assert.Equal("Ada Lovelace", project.ProjectInformation.CustomerName?.Value);
        Assert.Equal("ada@example.org", project.ProjectInformation.CustomerEmail?.Value);
        Assert.Equal("Imported from the old tool", Assert.Single(project.ProjectInformation.Comments).Comment.Value);

        var layout = Assert.Single(project.PlateLayouts());
        // The generated layout has 96 wells, and its two SAMPLE_CONTROL wells, written as Control
        // in the legacy JSON, come back as SampleControl.
        Assert.Equal(("Plate1", 96, 2), (layout.PlateId.Value, layout.Wells.Count,
            layout.Wells.Count(x => x.SampleType == SampleType.SampleControl)));

        var runUnit = Assert.Single(project.RunUnits());
        Assert.Equal(new RunUnitId(Guid.Parse(PanelId)), runUnit.Id);
        Assert.Equal((Panel.Inflammation, "Inflammation1", "Plate1", true),
            (runUnit.Panel, runUnit.DarId.Value, runUnit.PlateId.Value, runUnit.Included));
        // The legacy instrument string "NovaSeq 6000" maps to NovaSeq6000, indexPlate "1" maps to
        // IndexPlate1, and the reads value of 2000 is kept as a long.
        Assert.Equal(("FC0001", InstrumentType.NovaSeq6000, IndexPlateName.IndexPlate1, 2000L),
            (runUnit.Metadata!.RunIdentifier, runUnit.Metadata.InstrumentType,
                runUnit.Metadata.IndexPlate.Name, runUnit.Metadata.Reads));
        Assert.Equal([new DarId("Inflammation1")], project.SelectedDarIds());

        // The history keeps the legacy event first, contains the rename event, and ends with the
        // event that starts the migration.
        var reasons = project.History.Events.Select(x => x.Reason).ToList();
        Assert.Equal("Project created", reasons[0]);
        Assert.Contains("Old project name \"Liver study #2\" was replaced with \"Liverstudy2\"", reasons);
        Assert.Equal("Project migration to counts QC started", reasons[^1]);

        // The same counts added with add-run to a new project give the same NPX file.
        Ok("project", "create", "-o", PathOf("added"), "-n", "Liverstudy2", "-t", "Explore3072", "-d", "Inflammation1");
        Ok("project", "add-plate-layout", "-i", PathOf("Plate1.csv"), "-o", PathOf("added"));
        Ok("project", "add-run", "-i", runFolder, "-o", PathOf("added"), "-a", "Plate1");
        foreach (var name in new[] { "added", "migrated" })
        {
            // Both projects are exported with identical arguments; the only difference is which
            // project is exported.
            Ok("project", "export", "-i", PathOf(name), "-o", PathOf($"{name}-export"), "--npx", "--npx-csv", "--analysis-report", "--datetime-format", "");
        }
        Assert.Equal(["Liverstudy2_Analysis_Report.pdf", "Liverstudy2_NPX.csv", "Liverstudy2_NPX.parquet"],
            Directory.GetFiles(PathOf("migrated-export")).Select(Path.GetFileName).Order());
        Assert.Equal(File.ReadAllLines(PathOf("added-export/Liverstudy2_NPX.csv")), File.ReadAllLines(PathOf("migrated-export/Liverstudy2_NPX.csv")));
        // At least one NPX value in the parquet export must be a real number and not NaN.
        Assert.Contains(RunsAndProjectFixture.Column(PathOf("migrated-export/Liverstudy2_NPX.parquet"), "NPX"), npx => !double.IsNaN((double)npx!));
        // A missing input folder makes the tool report an error that contains "does not exist".
        Assert.Contains("does not exist", Run("project", "migrate", "-i", PathOf("nowhere"), "-o", PathOf("x")).Error);
    }

    [Fact]
    public void LegacyProjectChangedAfterItsChecksumIsRefused()
    {
        var folder = WriteLegacyFolder();
        // Appending a single space changes the file's SHA-256, so it no longer matches
        // checksum.txt.
        File.AppendAllText(folder.LegacyProjectFile(), " ");

        Assert.Throws<ProjectSignatureException>(() => Factory().LoadAndMigrateLegacy(folder));
    }
}
