/*
 * Imports a plate layout file into an existing project stored on disk. ExecuteAsync checks that
 * the two plate options come together, loads panel data, loads the project from the Output
 * directory, parses the layout and logs the parser's warnings, then imports the layout and saves
 * the project. When both plate options are set, the parser receives PlateMetaData built from them
 * with a fixed run identifier, flowcell side and index plate; otherwise it receives null.
 */
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;

namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// Add plate layout to project
/// </summary>
[Command(
    "project add-plate-layout",
    Description = "Add a plate layout to a specified project."
)]
public class ProjectAddPlateLayoutCommand : ICommand
{
    private readonly ProjectFactory _projectFactory;
    private readonly PanelService _panelService;
    private readonly ILogger<ProjectAddPlateLayoutCommand> _logger;

    public ProjectAddPlateLayoutCommand(
        ProjectFactory projectFactory,
        PanelService panelService,
        ILogger<ProjectAddPlateLayoutCommand> logger
    )
    {
        _projectFactory = projectFactory;
        _panelService = panelService;
        _logger = logger;
    }

    [CommandOption(
        "input",
        'i',
        IsRequired = true,
        Description = "Path to plate layout."
    )]
    public required FileInfo Input { get; init; }


    [CommandOption(
        "output",
        'o',
        IsRequired = true,
        Description = "Path to project."
    )]
    public required DirectoryInfo Output { get; init; }

    [CommandOption("sp", IsRequired = false, Description = "Sample plate of plate layout.")]
    public string? SamplePlate { get; init; }

    [CommandOption("ss", IsRequired = false, Description = "Sample source plate of plate layout.")]
    public string? SampleSourcePlate { get; init; }

    /// <summary>
    /// Passes when both options are null or both are set, and throws only when exactly one is
    /// given, such as --sp without --ss.
    /// </summary>
    public void ValidateInput()
    {
        if (SamplePlate == null || SampleSourcePlate == null)
        {
            if (SamplePlate != SampleSourcePlate)
            {
                throw new CommandException(
                    "SamplePlate and SampleSourcePlate must be specified together"
                );
            }
        }
    }

    public SamplePlate? GetSamplePlate()
    {
        if (SamplePlate == null)
        {
            return null;
        }
        return new SamplePlate(SamplePlate);
    }

    public SampleSourcePlate? GetSampleSourcePlate()
    {
        if (SampleSourcePlate == null)
        {
            return null;
        }
        return new SampleSourcePlate(SampleSourcePlate);
    }

    public ValueTask ExecuteAsync(IConsole console)
    {
        ValidateInput();
        _panelService.LoadPanelData();
        var project = _projectFactory.Load(Output.FullName);

        // Both getters return non-null exactly when their strings are set, so after this check the
        // null-forgiving Value reads cannot meet null.
        var plateMetaData =
            GetSamplePlate() != null && GetSampleSourcePlate() != null
                ? new PlateMetaData
                {
                    SamplePlate = GetSamplePlate()!.Value,
                    SampleSourcePlate = GetSampleSourcePlate()!.Value,
                    RunIdentifier = new RunIdentifier("ABCDEFGH"),
                    FlowcellSide = new FlowcellSide("A"),
                    IndexPlateName = IndexPlateName.IndexPlateA
                }
                : null;

        var result = Parsers.ParsePlateLayout(Input.FullName, plateMetaData: plateMetaData);

        // Parser warnings are only logged and do not stop the import.
        result.LogWarning(_logger);

        project.ImportPlateLayout(result.PlateLayout);
        // The imported layout is written to disk only by this Save call.
        project.Save();

        return ValueTask.CompletedTask;
    }
}
