/*
 * Implements "project inspect", which prints a project folder's structure to the console as JSON.
 * Panel data is always loaded without an archive, then the project is loaded. The output covers
 * either one run unit chosen by id or, without that option, whatever AsJson returns for a null id.
 */
using CliFx;
using CliFx.Attributes;
using CliFx.Infrastructure;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;

namespace Lorlemex.NpxMap.Cli;

[Command(
    "project inspect",
    Description = "Outputs the structure of an Lorlemex Explore Project in a human readable format"
)]
[ReadmeDescription("Outputs the structure of an Lorlemex Explore Project in a human readable format.")]
[ReadmeExample("npx-map-cli project inspect -i path/to/projectfolder")]
public class ProjectInspectCommand : ICommand {
    private readonly ProjectFactory _projectFactory;
    private readonly PanelService _panelService;

    public ProjectInspectCommand(ProjectFactory projectFactory, PanelService panelService) {
        _projectFactory = projectFactory;
        _panelService = panelService;
    }

    [CommandOption("input", 'i', Description = "Path to project folder.", IsRequired = true)]
    public required DirectoryInfo Input { get; init; }

    [CommandOption(
        "run-unit",
        Description = "The id of a specific run unit to inspect.",
        IsRequired = false
    )]
    public string? RunUnit { get; init; }

    public ValueTask ExecuteAsync(IConsole console) {
        // The cast gives the null literal a type, which selects the FileInfo? overload of
        // LoadPanelData.
        _panelService.LoadPanelData((FileInfo?)null);

        var ex = _projectFactory.Load(Input.FullName);

        // The raw option string is wrapped in a RunUnitId; an empty string is still wrapped rather
        // than treated as absent.
        if (RunUnit is not null)
            console.Output.WriteLine(ex.AsJson(new RunUnitId(RunUnit)));
        else
            console.Output.WriteLine(ex.AsJson(null));

        return ValueTask.CompletedTask;
    }
}
