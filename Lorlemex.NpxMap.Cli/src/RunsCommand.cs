/*
 * Implements the runs command. It reads a JSON run definition, loads panel data, parses plate
 * layouts and run folders, and writes one parquet export file into the output directory.
 * ExecuteAsync drives the work: it parses and validates the definition, builds the project
 * metadata, and then consumes the lazy ProcessRuns sequence, which turns each run unit into
 * RunUnitData. Depending on the export profile and SkipAggregation, those items are either
 * streamed through a bounded channel to a concurrent writer or collected into a list first. Panel
 * data must be loaded before validation and before any lot lookup.
 */
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using Json.Schema;
using Json.Schema.Generation;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Cli.Dto;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Exports;
using Lorlemex.NpxMap.QC;
using System.Collections.Concurrent;
using System.Text.Json;
using System.Threading.Channels;
using PanelId = Lorlemex.NpxMap.Common.Panel;

namespace Lorlemex.NpxMap.Cli;

[Command("runs", Description = "Perform batch processing of runs.")]
[ReadmeDescription("""
Create an NPX file from an input definition json file. The input file contains one or more run folders
produced by the preprocessing such as the fastq command, ultima command or from the ngs2counts program, one or more
plate layouts to be used and which data analysis reference ids that are to be used for each panel or block.

Possible values for the --export-type (-t) option are: NPX, ExtendedNPX, CLIDataExport. Default is: CLIDataExport.

Please note that NPX values and all QC results are independent between plates also when Intensity Normalization is chosen for the project.
Adding, removing or replacing a plate in a project does not affect NPX nor QC results of any of the other plates.
One and only one export file column depends on all plates together: InterCV.
This column is included in Extended NPX file and CLI Data Export File.

Calculations of InterCV values can be skipped entirely by specifying the flags `--skip-aggregation` or `--export-type NPX`.
These flags will make the run processing use a fixed amount of system memory and is useful when processing **very large** run inputs.
If calculations of InterCV are desired; memory usage will be dependent on the size of the run input.

#### Example json input format:

```json
{
    "projectName": "TestProject-CSAS3_EXPL",
    "productType": "ExploreHT",
    "normalization": "Intensity",
    "sampleMatrix": "Blood plasma",
    "annotations": {
        "key1": "value1",
        "key2": "value2"
    },
    "selectedDataAnalysisRefIds": [
        "D10001",
        "D20001",
        "D30001",
        "D40001",
        "D50001",
        "D60001",
        "D70001",
        "D80001"
    ],
    "plateLayouts": [
        {
            "path": "plate_layouts/plate1.csv",
            "plateId": "plate1"
        }
    ],
    "runs": [
        {
            "path": "230405_A00915_0850_AHYMWNDSX3",
            "runUnits": [
                {
                    "plateLayout": "plate1",
                    "libraryNumber": 1,
                    "indexPlate": "A",
                    "panel": "Block_1",
                    "included": true
                },
                {
                    "plateLayout": "plate1",
                    "libraryNumber": 1,
                    "indexPlate": "A",
                    "panel": "Block_2",
                    "included": true
                }
            ]
        }
    ]
}
```

Please note that when index plate "C" has been used in the lab, index plate "A" and "B" shall still be set in the json file.
The field "indexPlate": "A" shall be set for index 1 to 96 and "indexPlate": "B" shall be set for index 97 to 192.

Please see provided json schema files (schemas/runs.json) for details on the json input specification.

If no export type is provided the program exports the default CLI Data Export file in [Apache Parquet](https://parquet.apache.org/) format.

For documentation of NPX file and Extended NPX file, please refer to the user 
guide for NPX™ Map found [here](https://docs.example/resources-support/document-download-center/#manuals-instructions)
""")]
[ReadmeExample("""
npx-map-cli runs -i input.json -o /path/to/my_npx_files/ --export-type NPX
""")]
public class RunsCommand(PanelService panelService, ILogger<RunsCommand> logger) : ICommand
{
    private readonly PanelService _panelService = panelService;
    private readonly ILogger<RunsCommand> _logger = logger;

    
    /// <summary>
    /// The input containing data to parse.
    /// </summary>

    [CommandOption("input", 'i', IsRequired = true, Description = "Input file for describing the runs.")]
    public required FileInfo Input { get; init; }

    // Stays null when the option is not given; ExecuteAsync then passes null to Output, which
    // picks the default directory.
    [CommandOption("output", 'o', IsRequired = false,
        Description = "Directory to create output in, defaults to current working directory if not set.")]
    public DirectoryInfo Output { get; init; }

    [CommandOption("export-type", 't', IsRequired = false,
        Description = "The type of NPX file to export in parquet format.")]
    public NpxExportFile NpxExportFile { get; init; } = NpxExportFile.CLIDataExport;

    [CommandOption("panel-data-archive", 'p', IsRequired = false,
        Description = "Path to the Panel data archive file to use if not configuring it with the environment variable.")]
    public FileInfo? PanelDataArchive { get; set; }

    // Setting this forces the streamed channel path in ExecuteAsync, the same path the NPX export
    // type takes.
    [CommandOption("skip-aggregation", IsRequired = false,
        Description = "Whether to skip aggregated calculation (Inter CV)")]
    public bool SkipAggregation { get; set; }


    // Parses the definition file and rewrites its relative paths so later parsing does not depend
    // on the process working directory.
    private RunsDefinition GetRunsDefinitionFromFile(FileInfo input)
    {
        // A missing file, or a name not ending in ".json", is rejected; the invariant-culture
        // check is case-sensitive, so "input.JSON" also fails.
        if (!input.Exists || !input.FullName.EndsWith(".json", StringComparison.InvariantCulture))
        {
            throw new CommandException("Input file must be a json file");
        }
        var definition = RunsDefinition.Parse(File.ReadAllText(input.FullName), JsonConverters.CreateOptions(false));
        // Relative layout and run paths are resolved against the folder that holds the input file,
        // so "plate_layouts/plate1.csv" next to input.json is found from any working directory.
        definition.ResolveRelativePaths(input.Directory?.FullName);
        return definition;
    }

    // Builds a lookup from plate id to parsed layout; ProcessRuns later uses it to resolve each
    // run unit's PlateLayout reference.
    private Dictionary<PlateId, PlateLayout> ReadPlateLayouts(RunsDefinition definition)
    {
        // ToDictionary throws if two layouts share a PlateId, so duplicate plate ids in the
        // definition stop the command here.
        return definition.PlateLayouts.ToDictionary(
            k => k.PlateId,
            def =>
            {
                var plateLayoutResult = Parsers.ParsePlateLayout(def.Path, def.PlateId);
                // Parse warnings are only logged; the layout is still used.
                plateLayoutResult.LogWarning(_logger);
                return plateLayoutResult.PlateLayout;
            });
    }

    private static RunUnitMetadata FindRunMetadata(RunUnitDefinition def, INgsRunFolder runFolder)
    {
        foreach (var metadata in runFolder.Metadata)
        {
            var indexPlateMatches = metadata.IndexPlate.Name == def.IndexPlate;
            var libraryNumberMatches = metadata.LibraryNumber == def.LibraryNumber.Value;
            if (indexPlateMatches & libraryNumberMatches)
            {
                def.VerifyRunUnitTypeAgainstEstimated(metadata);
                return metadata;
            }
        }

        throw new CommandException($"No matching run unit for {def.Panel}, {def.IndexPlate}, library {def.LibraryNumber} in run {runFolder.RunIdentifier}");
    }


    public async ValueTask ExecuteAsync(IConsole console)
    {
        // Output receives null when no output option was given.
        var output = new Output(Output?.FullName);
        var outDir = output.GetDirectory();

        var definition = GetRunsDefinitionFromFile(Input);
        // LoadPanelData must run before Validate and before the Lot lookups below, because both
        // read from the panel service.
        _panelService.LoadPanelData(definition.ProductType, PanelDataArchive);
        definition.Validate(_panelService);

        // An empty run list ends the command with a warning and no file, after validation has
        // already run.
        if (definition.Runs.Count == 0)
        {
            _logger.LogWarning("No runs specified in input {Input}, exiting ...", Input);
            return;
        }

        var plateLayouts = ReadPlateLayouts(definition);
    
        // Resolves each selected data analysis reference id to its Lot; ProcessRuns matches these
        // lots to run units by panel.
        var selectedLots = definition.SelectedDarIds.Select(x => _panelService.Lot(x)).ToList();

      
        // Annotations defaults to an empty dictionary, so the export never receives null
        // annotations.
        var projectDefinitions = new ProjectMetadataDto
        {
            ProjectName = definition.ProjectName,
            ProductType = definition.ProductType,
            SampleMatrix = definition.SampleMatrix,
            NormalizationType = definition.Normalization,
            Annotations = definition.Annotations ?? new Dictionary<string, string>()
        };

        // The file name comes from the export type, so switching the export type also changes the
        // output file name.
        var path = Path.Join(outDir.FullName, ExportFileType.ToFileName(""));
        _logger.LogInformation("Generating parquet file {File} ...", path);

        // The streamed branch keeps memory bounded because nothing here needs every run unit at
        // once. The list branch collects all units so the writer can compute values across plates.
        if (ExportProfile == ExportProfile.NPXFile || SkipAggregation)
        {
            // Buffered output approach - memory usage is independent of number of run units
            var channel = Channel.CreateBounded<RunUnitData>(10);

            // The writer task reads from the channel while this method produces; because
            // ProcessRuns is lazy, each run folder is parsed only when the loop asks for its next
            // unit.
            var parquetFile = new ParquetFile(projectDefinitions, _panelService);
            var task = Task.Run(async () => await parquetFile.WriteParquetAsync(path, channel, ExportProfile, false));
            
            foreach (var d in ProcessRuns(definition, plateLayouts, selectedLots))
            {
                // With capacity 10, this wait suspends the producer while the writer is behind. It
                // returns false once the channel is completed, which here means the writer closed
                // it early.
                if (await channel.Writer.WaitToWriteAsync())
                {
                    await channel.Writer.WriteAsync(d);
                }
                else
                {
                    throw new ExploreException("Parquet writer channel was closed unexpectedly");
                }

            }
            // Completing the writer lets WriteParquetAsync finish its read loop. Awaiting the task
            // afterwards surfaces any writer exception.
            channel.Writer.Complete();
            await task;
        }
        else
        {
            // Original approach we buffer all run unit data before writing the data.
            // Memory usage equals size of run unit data - which is depending on number of runs and number of plates
            var parquetFile = new ParquetFile(projectDefinitions, _panelService, ProcessRuns(definition, plateLayouts, selectedLots).ToList());
            // ToList above runs the whole ProcessRuns pipeline before writing starts, so any parse
            // or lookup exception occurs before any output.
            parquetFile.WriteParquet(path, ExportProfile, false);
        }
    }

    // Lazily yields one RunUnitData per run unit, in definition order. Exceptions for a bad
    // layout, panel or lot are thrown during enumeration, not when this method is called.
    public IEnumerable<RunUnitData> ProcessRuns(RunsDefinition definition, Dictionary<PlateId, PlateLayout> plateLayouts, List<Lot> selectedLots)
    {
        // Records each plate and panel pair already seen, across all runs, to choose default
        // inclusion.
        var plateBlocks = new HashSet<(PlateId, Panel)>();
        foreach (var runDefinition in definition.Runs)
        {
            INgsRunFolder runFolder;
            // Paths ending in ".zip" are read as zipped run folders; any other path is read as a
            // directory.
            if (!runDefinition.Path.EndsWith(".zip"))
            {
                var runFolderOrWarning = Parsers.ParseRunFolder(runDefinition.Path);
                runFolder = runFolderOrWarning;
            }
            else
            {
                var runFolderOrWarning = Parsers.ParseZippedRunFolder(runDefinition.Path);
                runFolder = runFolderOrWarning;
            }

            // A product type mismatch for the run folder is only logged as a warning and does not
            // stop processing.
            runFolder.RunFolderProductTypeStatus(definition.ProductType).LogWarning(_logger);
            runDefinition.VerifyIlluminaLibraryId(runFolder, _logger);

            foreach (var runUnit in runDefinition.RunUnits)
            {
                if (!plateLayouts.TryGetValue(runUnit.PlateLayout, out var plateLayout))
                {
                    throw new CommandException($"Could not find plate layout for plate id {runUnit.PlateLayout}");
                }

                // Matches the unit to run metadata by product type, panel, index plate and library
                // number.
                var runUnitMetadata = runFolder.Find(definition.ProductType, runUnit.Panel, runUnit.IndexPlate, runUnit.LibraryNumber);
                runUnit.VerifyRunUnitTypeAgainstEstimated(runUnitMetadata);

                var countsFile = runFolder.GetCountsFile(runUnitMetadata);

                // An explicit panel in the definition wins; otherwise the panel estimated from the
                // run metadata is used.
                var panel = runUnit.Panel ?? runUnitMetadata.EstimatedPanel.ToPanel();

                // Checked first so a missing lot gives a readable message. Single below still
                // throws if two selected lots share this panel.
                if (!selectedLots.Exists(x => x.Panel == panel))
                {
                    var blockOrPanel = definition.ProductType == ProductType.ExploreHT ? "block" : "panel";
                    throw new CommandException($"Could not find DarId for {blockOrPanel} {panel}");
                }
                
                var lot = selectedLots.Single(x => x.Panel == panel);
                // Without an included flag, only the first unit of a plate layout and block is included.
                var first = plateBlocks.Add((runUnit.PlateLayout, panel));
                yield return RunUnitData.Create(lot, plateLayout, countsFile, runUnitMetadata, runUnit.Included ?? first);
            }
        }
    }

    // Maps the command option to the writer's profile; an undefined enum value, such as one cast
    // from an integer, throws.
    private ExportProfile ExportProfile => NpxExportFile switch
    {
        NpxExportFile.NPX => ExportProfile.NPXFile,
        NpxExportFile.ExtendedNPX => ExportProfile.ExtendedNPXFile,
        NpxExportFile.CLIDataExport => ExportProfile.CliDataExportFile,
        _ => throw new InvalidOperationException($"Unknown export file: {NpxExportFile}")
    };
    
    // Same mapping as ExportProfile, used only to build the output file name.
    private ExportFileType ExportFileType => NpxExportFile switch
    {
        NpxExportFile.NPX => ExportFileType.Npx,
        NpxExportFile.ExtendedNPX => ExportFileType.ExtendedNpx,
        NpxExportFile.CLIDataExport => ExportFileType.CliDataExport,
        _ => throw new InvalidOperationException($"Unknown export file: {NpxExportFile}")
    };
}
