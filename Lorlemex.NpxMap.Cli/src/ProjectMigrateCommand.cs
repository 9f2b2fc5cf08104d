/*
 * Implements "project migrate", which reads a legacy project folder, migrates it through the
 * project factory and saves the result to a separate output folder. Both folders are required
 * options, and there is no no-op check, so every run loads panel data, migrates and writes. The
 * panel data archive is optional and is loaded before the project.
 */
using CliFx;
using CliFx.Attributes;
using CliFx.Infrastructure;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;

namespace Lorlemex.NpxMap.Cli;

[Command(
    "project migrate",
    Description = "Migrates Explore 3072 project from old QC to counts QC"
)]
[ReadmeDescription("This verb operates on a project folder and migrates the project.")]
[ReadmeExample("npx-map-cli project migrate -i path/to/projectfolder -o MigratedProjectFolder")]
public class ProjectMigrateCommand : ICommand {
    private readonly ProjectFactory _projectFactory;
    private readonly PanelService _panelService;

    public ProjectMigrateCommand(ProjectFactory projectFactory, PanelService panelService) {
        _projectFactory = projectFactory;
        _panelService = panelService;
    }

    [CommandOption("input", 'i', Description = "Path to project folder.", IsRequired = true)]
    public required DirectoryInfo Input { get; init; }

    [CommandOption("output", 'o', Description = "Path to output folder.", IsRequired = true)]
    public required DirectoryInfo Output { get; init; }

    [CommandOption(
        "panel-data-archive",
        'p',
        Description = "Panel data archive file.",
        IsRequired = false)]
    public FileInfo? PanelDataArchive { get; set; }
    
    public ValueTask ExecuteAsync(IConsole console) {
        // Panel data must be loaded first because the migration in the next line runs after it.
        _panelService.LoadPanelData(PanelDataArchive);
        // The input folder is passed only to the loader, and Save receives the output path, so the
        // migrated project is written to the output path.
        _projectFactory.LoadAndMigrateLegacy(Input.FullName).Save(Output.FullName); 

        return ValueTask.CompletedTask;
    }
}
