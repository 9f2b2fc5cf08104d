namespace Lorlemex.NpxMap.Cli;

using System.IO;
using System.Threading.Tasks;
using CliFx;
using CliFx.Attributes;
using CliFx.Infrastructure;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;

/// <summary>
/// Moves the project to Locked. Any state other than Draft or Unlocked is saved unchanged.
/// </summary>
[Command("project finalize", Description = "Finalizes a project, making it read-only.")]
[ReadmeDescription("This verb operates on a project folder and finalizes the project. A finalized project cannot have new operations written to disk.\nReading and in-memory operations are still possible, such as export, diagnose and get.")]
[ReadmeExample("npx-map-cli project finalize -i path/to/projectfolder")]
public class ProjectFinalizeCommand(ProjectFactory projectFactory, PanelService panelService) : ICommand
{
    [CommandOption("input", 'i', IsRequired = true,
        Description = "Path to project folder.")]
    public required DirectoryInfo Input { get; init; }
    
    /// <summary>
    /// This is not a command option, so from the command line it is always false and the revert
    /// path is never taken.
    /// </summary>
    public bool Revert { get; init; }
    
    public ValueTask ExecuteAsync(IConsole console)
    {
        panelService.LoadPanelData((FileInfo?)null);
        var project = projectFactory.Load(Input.FullName);
        
        if (Revert)
        {
            // Revert goes straight back to Draft, whatever the current state is.
            project.AdvanceState(ProjectState.Draft);
            project.Save();
            return default;
        }
       
        // Draft has to pass through Unlocked on its way to Locked, because AdvanceState is
        // called one step at a time.
        if (project.ProjectState == ProjectState.Draft)
        {
            project.AdvanceState(ProjectState.Unlocked);
            project.AdvanceState(ProjectState.Locked);
        }
        else if (project.ProjectState == ProjectState.Unlocked)
        {
            project.AdvanceState(ProjectState.Locked);
        }
            
        // The project is saved even when its state was left unchanged.
        project.Save();
        return default;
    }
}
