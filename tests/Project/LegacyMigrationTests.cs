using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;
using Microsoft.Extensions.Logging.Abstractions;

namespace Lorlemex.NpxMap.Tests.Project;

/// <summary>
/// A legacy project folder (project.explore, a camel-cased JSON document, and checksum.txt, the
/// lower-case hex SHA-256 of that file) made here, migrated through ProjectFactory and saved in the
/// current format.
/// </summary>
public sealed class LegacyMigrationTests : IDisposable
{
    private const string PanelId = "6f1c2a8e-3b4d-4e5f-8a9b-0c1d2e3f4a5b";
    private const string LayoutId = "1a2b3c4d-5e6f-4a1b-9c2d-3e4f5a6b7c8d";

    private readonly string _dir = Directory.CreateTempSubdirectory("legacy-project-").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    private static readonly string LegacyProject = $$"""
        {
          "name": "Liver study #2",
          "type": "Explore3072",
          "sampleType": "Plasma",
          "customerName": "Ada Lovelace",
          "customerEmail": "ada@example.org",
          "comment": "Imported from the old tool",
          "finalized": true,
          "plateLayouts": {
            "{{LayoutId}}": {
              "plateName": "Plate1",
              "wells": [
                { "wellId": "A1", "sampleName": "S1", "sampleType": "Sample" },
                { "wellId": "A2", "sampleName": "CTRL", "sampleType": "Control" },
                { "wellId": "A3", "sampleName": "X", "sampleType": "ManuallyNotUsed" }
              ]
            }
          },
          "panels": {
            "{{PanelId}}": {
              "panelId": "{{PanelId}}",
              "panelType": "Inflammation",
              "lotNr": "D200",
              "plateName": "Plate1",
              "included": true,
              "samples": [
                { "wellId": "A1", "sampleName": "S1", "sampleType": "Sample" },
                { "wellId": "A2", "sampleName": "CTRL", "sampleType": "Control" }
              ]
            }
          },
          "runMetadata": [
            {
              "flowcellId": "FC0001",
              "experimentName": "",
              "instrumentType": "NovaSeq 6000",
              "instrumentId": "A00001",
              "preProcessingRunTimestamp": "2021-05-01T10:00:00Z",
              "preProcessingVersion": "1.0.0",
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

    private static ProjectFactory Factory()
    {
        var panelService = new PanelService(NullLogger<PanelService>.Instance);
        panelService.LoadPanelData(
        [
            new Lot
            {
                ProductType = ProductType.Explore3072,
                Panel = Panel.Inflammation,
                DarId = new DarId("D200"),
                CorrelationAssays = [],
                BimodalAssays = [],
                CVAssays = [],
                ExtensionControls = [],
                IncubationControls = [],
                AmplificationControls = [],
                Assays = [],
                Version = SoftwareInformation.Current.Version,
            }
        ]);
        return new ProjectFactory(panelService, NullLogger<ProjectFactory>.Instance);
    }

    private string WriteLegacyFolder()
    {
        var folder = Path.Join(_dir, "legacy");
        Directory.CreateDirectory(folder);
        File.WriteAllText(folder.LegacyProjectFile(), LegacyProject);
        File.WriteAllText(folder.HashFile(), new FileInfo(folder.LegacyProjectFile()).ComputeSha256Hash());
        return folder;
    }

    [Fact]
    public void LegacyProjectIsMigratedSavedAndLoadedAgain()
    {
        var factory = Factory();
        var output = Path.Join(_dir, "migrated");

        factory.LoadAndMigrateLegacy(WriteLegacyFolder()).Save(output);
        var project = factory.Load(output);

        Assert.Equal(ProductType.Explore3072, project.ProductType);
        Assert.Equal(ProjectState.Locked, project.ProjectState);
        Assert.Equal("Liverstudy2", project.ProjectInformation.ProjectName.Value);
        Assert.Equal("Plasma", project.ProjectInformation.SampleMatrix?.Value);
        Assert.Equal("Ada Lovelace", project.ProjectInformation.CustomerName?.Value);
        Assert.Equal("ada@example.org", project.ProjectInformation.CustomerEmail?.Value);
        Assert.Equal("Imported from the old tool", Assert.Single(project.ProjectInformation.Comments).Comment.Value);

        var layout = Assert.Single(project.PlateLayouts());
        Assert.Equal("Plate1", layout.PlateId.Value);
        Assert.Equal([SampleType.Sample, SampleType.SampleControl, SampleType.NotUsed],
            layout.Wells.Select(x => x.SampleType));

        var runUnit = Assert.Single(project.RunUnits());
        Assert.Equal(new RunUnitId(Guid.Parse(PanelId)), runUnit.Id);
        Assert.Equal((Panel.Inflammation, "D200", "Plate1", true),
            (runUnit.Panel, runUnit.DarId.Value, runUnit.PlateId.Value, runUnit.Included));
        Assert.Equal(["S1", "CTRL"], runUnit.Samples.Select(x => x.SampleId.Value));
        Assert.Equal(("FC0001", InstrumentType.NovaSeq6000, IndexPlateName.IndexPlate1, 2000L),
            (runUnit.Metadata!.RunIdentifier, runUnit.Metadata.InstrumentType,
                runUnit.Metadata.IndexPlate.Name, runUnit.Metadata.Reads));
        Assert.Equal([new DarId("D200")], project.SelectedDarIds());

        var reasons = project.History.Events.Select(x => x.Reason).ToList();
        Assert.Equal("Project created", reasons[0]);
        Assert.Contains("Old project name \"Liver study #2\" was replaced with \"Liverstudy2\"", reasons);
        Assert.Equal("Project migration to counts QC started", reasons[^1]);
    }

    [Fact]
    public void LegacyProjectChangedAfterItsChecksumIsRefused()
    {
        var folder = WriteLegacyFolder();
        File.AppendAllText(folder.LegacyProjectFile(), " ");

        Assert.Throws<ProjectSignatureException>(() => Factory().LoadAndMigrateLegacy(folder));
    }
}
