/*
 * Creates a new project directory and fills it from a ProjectDefinition built either from a JSON
 * input file or from the name, product type and analysis reference id options. ExecuteAsync first
 * prepares the output directory, then builds the definition, then hands it to
 * ProjectDefinition.Create with the factory, panel service and logger. Both definition builders
 * load panel data for the chosen product type before the definition is validated or created. When
 * -i is given, the -n, -t and -d options are ignored.
 */
namespace Lorlemex.NpxMap.Cli;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;
using static System.String;

[Command("project create", Description = "Creates a new NPX Map project.")]
[ReadmeDescription(@"This verb creates a new map project based on the contents of a specified json input file. An empty project can be
created by leaving out the input file. The format and behavior of the input definition is explained below:

Relative paths in the input file are always resolved against the path of the input file itself.

Plate layout files needs a specified plate id set which is then used as the identifier when referencing the plate layout in a run unit.

Index plate is a required property in the run unit definition and maps to the start and end sample number of a plate
with 96 wells:

| Start sample number | End sample number | Index plate |
|---------------------|-------------------|-------------|
| 001                 | 096               | A           |
| 097                 | 192               | B           |
| 001                 | 096               | 1           |
| 097                 | 192               | 2           |
| 193                 | 288               | 3           |
| 289                 | 384               | 4           |

The operation will fail if the same plate layout has been connected to run units of different index plates within the same run.
Plate layouts connected to run units of different index plates between runs is considered OK.

Counts files are required to be in the same directory as their corresponding run metadata (run_metadata.json).

All blocks/panels used in the project must be mapped to one data analysis reference id in the dictionary `selectedDataAnalysisRefIds`, and all run units in
the project must be mapped to exactly one block/panel. Run units with a block/panel not included in selectedDataAnalysisRefIds will cause an error and abort the operation.

Run units can be marked as either included or not included. If several run units are connected to the same block/panel
and plate layout; only the first mentioned run unit will be imported as included.

#### Example json input format:

```json
{
    ""projectName"": ""TestProject-CSAS3_EXPL"",
    ""productType"": ""ExploreHT"",
    ""normalization"": ""Intensity"",
    ""sampleMatrix"": ""Blood plasma"",
    ""customerName"": ""Customer A"",
    ""customerEmail"": ""customer@company.com"",
    ""businessDevelopmentManagerName"": ""Manager A"",
    ""businessDevelopmentManagerEmail"": ""manager@company.com"",
    ""analysisLabName"": ""Lab A"",
    ""analysisLabEmail"": ""lab@company.com"",
    ""reportComment"": ""Comment for report"",
    ""annotations"": {
        ""key1"": ""value1"",
        ""key2"": ""value2""
    },
    ""selectedDataAnalysisRefIds"": [
        ""D10001"",
        ""D20001"",
        ""D30001"",
        ""D40001"",
        ""D50001"",
        ""D60001"",
        ""D70001"",
        ""D80001""
    ],
    ""plateLayouts"": [
        {
            ""path"": ""plate_layouts/plate1.csv"",
            ""plateId"": ""plate1""
        }
    ],
    ""runs"": [
        {
            ""path"": ""230405_A00915_0850_AHYMWNDSX3"",
            ""runUnits"": [
                {
                    ""plateLayout"": ""plate1"",
                    ""libraryNumber"": 1,
                    ""indexPlate"": ""A"",
                    ""panel"": ""Block_1"",
                    ""included"": true
                },
                {
                    ""plateLayout"": ""plate1"",
                    ""libraryNumber"": 1,
                    ""indexPlate"": ""A"",
                    ""panel"": ""Block_2"",
                    ""included"": true
                }
            ]
        }
    ]
}
```

Please see provided json schema files (schemas/project_create.json) for more details on the json input specification.")]
[ReadmeExample("npx-map-cli project create -i /path/to/input_file.json -o /path/to/projectfolder/")]
[ReadmeExample("npx-map-cli project create -o /path/to/projectfolder/ -n MyProject -t ExploreHT -d \"D10001 D20001\"")]
public class ProjectCreateCommand(
    ProjectFactory projectFactory,
    PanelService panelService,
    ILogger<ProjectCreateCommand> logger) : ICommand
{
    [CommandOption("output", 'o', IsRequired = true,
        Description =
            "Directory to create the project in, the last subfolder will be the directory containing project files. Subfolders that do not exist will be created. If last subfolder exists but is not empty the operation will fail with an error message.")]
    public required DirectoryInfo Output { get; init; }

    [CommandOption("input", 'i', IsRequired = false,
        Description = "Input file of project properties to create project from. If not specified, an empty project will be created.")]
    public FileInfo? Input { get; init; }

    [CommandOption("name", 'n', IsRequired = false, Description = "Name of project to be created if not created from input file.")]
    public string? Name { get; init; }

    [CommandOption("product-type", 't', IsRequired = false, Description = "The type of product to use in the project if not created from input file.")]
    public ProductType? Type { get; init; }

    // CliFx binds this list from several values after -d, each converted to a DarId; it is ignored
    // when -i is given.
    [CommandOption("dar-id", 'd', IsRequired = false,
        Description = "Sets data analysis reference ID in the project if not created from input file. It takes a space separated string list as input ex \"D10001 D20001\".")]
    public List<DarId>? DarIds { get; init; }

    // Passed to LoadPanelData together with the product type in both definition paths; it is null
    // when -p is absent.
    [CommandOption("panel-data-archive", 'p', IsRequired = false,
        Description = "Panel data archive file.")]
    public FileInfo? PanelDataArchive { get; set; }

    // Accepts a missing directory or an empty existing one and returns its full path. Any entry,
    // file or subfolder, in an existing directory makes it fail, and a missing directory is
    // created together with any missing parent directories.
    public string GetOutput()
    {
        if (Directory.Exists(Output.FullName) && Directory.EnumerateFileSystemEntries(Output.FullName).Any())
            throw new CommandException($"Specified output directory [{Output}] already exists and is not empty");
        if (!Directory.Exists(Output.FullName)) Directory.CreateDirectory(Output.FullName);
        return Output.FullName;
    }

    // Builds a definition for an empty project. The product type defaults to ExploreHT, a null or
    // whitespace name gets ProjectName.CreateDefault, missing analysis reference ids become an
    // empty list, and plate layouts and runs are always empty.
    public ProjectDefinition GetProjectDefinitionFromCommandLine()
    {
        var productType = Type ?? ProductType.ExploreHT;
        // Loaded outside the try block, so failures here are not wrapped in the Invalid input
        // CommandException.
        panelService.LoadPanelData(productType, PanelDataArchive);
        try
        {
            return new ProjectDefinition
            {
                ProjectName = IsNullOrWhiteSpace(Name) ? ProjectName.CreateDefault() : new ProjectName(Name),
                ProductType = productType,
                SelectedDarIds = DarIds ?? [],
                PlateLayouts = [],
                Runs = []
            };
        }
        catch (Exception e)
        {
            // Wraps any failure while building the definition, such as a name the ProjectName
            // constructor rejects; the interpolation puts the whole exception text, including its
            // stack trace, into the message.
            throw new CommandException($"Invalid input {e}");
        }
    }

    public ProjectDefinition GetProjectDefinitionFromFile(FileInfo filename)
    {
        // The extension check is case-sensitive, so input.JSON is rejected, and a missing file
        // gets the same message.
        if (!filename.Exists || !filename.Name.EndsWith(".json", StringComparison.InvariantCulture))
            throw new CommandException("Input file must be a json file");

        var input = File.ReadAllText(filename.FullName);
        var def = ProjectDefinition.Parse(input, JsonConverters.CreateOptions(indented: false));
        // Relative paths in the file are resolved against the directory that contains the input
        // file.
        def.ResolveRelativePaths(Directory.GetParent(filename.FullName)?.FullName);
        panelService.LoadPanelData(def.ProductType, PanelDataArchive);
        // Validate takes the panel service, so it runs only after panel data for the definition's
        // own product type has been loaded.
        def.Validate(panelService);
        return def;
    }

    public ValueTask ExecuteAsync(IConsole console)
    {
        // The output directory is checked and created before the input is read, so a later parse
        // or validation failure leaves the new, empty directory in place.
        var output = GetOutput();
        var def = Input != null
            ? GetProjectDefinitionFromFile(Input)
            : GetProjectDefinitionFromCommandLine();
        // The definition creates the project through the factory in the prepared output directory.
        def.Create(projectFactory, panelService, output, logger);

        // All work is synchronous, so a completed ValueTask is returned.
        return default;
    }
}
