/*
 * Implements "project recalculate", which updates a project's data analysis reference ids and/or
 * recalculates its run units, then saves it. Nothing happens unless at least one --dar-id is given
 * or --all is set. Otherwise panel data is loaded, then the project, then every given id is
 * selected in order, then every run unit is recalculated if --all is set, and finally the project
 * is saved.
 */
using CliFx;
using CliFx.Attributes;
using CliFx.Infrastructure;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;

namespace Lorlemex.NpxMap.Cli;

[Command(
    "project recalculate",
    Description = "Recalculates project with updated data analysis reference IDs."
)]
[ReadmeDescription("This verb either recalculates all panel plates or sets new data analysis reference IDs and recalculates affected panel plates.")]
[ReadmeExample("npx-map-cli project recalculate -i path/to/projectfolder -d B14808")]
public class ProjectRecalculateCommand : ICommand
{
    private readonly ProjectFactory _projectFactory;
    private readonly PanelService _panelService;

    public ProjectRecalculateCommand(ProjectFactory projectFactory, PanelService panelService)
    {
        _projectFactory = projectFactory;
        _panelService = panelService;
        // Starting from an empty list keeps DarIds non-null when no --dar-id is given, which
        // IsNoop and ExecuteAsync rely on.
        DarIds = new List<DarId>();
    }

    [CommandOption("input", 'i', Description = "Path to project folder.", IsRequired = true)]
    public required DirectoryInfo Input { get; init; }

    [CommandOption(
        "dar-id",
        'd',
        Description = "Sets data analysis reference ID and recalculates affected panels. It takes a string as input ex B14808.",
        IsRequired = false
    )]
    public List<DarId> DarIds { get; init; }

    [CommandOption(
        "all",
        Description = "Recalculates all panels in the project regardless of their selected data analysis reference IDs being updated.",
        IsRequired = false
    )]
    public bool All { get; init; }

    [CommandOption(
        "panel-data-archive",
        'p',
        Description = "Panel data archive file.",
        IsRequired = false
    )]
    public FileInfo? PanelDataArchive { get; set; }

    /// <summary>
    /// For example, "-d B14808" alone is not a no-op, and "--all" alone is not either. With
    /// neither, ExecuteAsync returns before loading panel data or the project.
    /// </summary>
    public bool IsNoop() => DarIds.Count == 0 && !All;

    public ValueTask ExecuteAsync(IConsole console)
    {
        if (IsNoop())
            return ValueTask.CompletedTask;
        
        _panelService.LoadPanelData(PanelDataArchive);

        var project = _projectFactory.Load(Input.FullName);

        if (DarIds.Count != 0)
        {
            // Ids are applied one at a time in command-line order, and repeats are passed through
            // as given.
            foreach (var darId in DarIds)
            {
                project.SelectDarId(darId);
            }
        }

        if (All)
        {
            // Runs after the id selection, so recalculation sees the newly selected ids, and it
            // covers every run unit, not only included ones.
            foreach (var ru in project.RunUnits())
            {
                project.RecalculateRunUnit(ru.Id);
            }
        }

        // Save is called without a path, unlike in the migrate command, and only after all
        // selections and recalculations succeed.
        project.Save();

        return ValueTask.CompletedTask;
    }
}
