namespace Lorlemex.NpxMap.Cli;

using System.IO;
using System.Threading.Tasks;
using CliFx;
using CliFx.Attributes;
using CliFx.Infrastructure;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;

/// <summary>
/// Moves the project to Finalized. Any state other than Empty or Created is saved unchanged.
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
            // Revert goes straight back to Empty, whatever the current state is.
            project.AdvanceState(ProjectState.Empty);
            project.Save();
            return default;
        }
       
        // Empty has to pass through Created on its way to Finalized, because AdvanceState is
        // called one step at a time.
        if (project.ProjectState == ProjectState.Empty)
        {
            project.AdvanceState(ProjectState.Created);
            project.AdvanceState(ProjectState.Finalized);
        }
        else if (project.ProjectState == ProjectState.Created)
        {
            project.AdvanceState(ProjectState.Finalized);
        }
            
        // The project is saved even when its state was left unchanged.
        project.Save();
        return default;
    }
}
