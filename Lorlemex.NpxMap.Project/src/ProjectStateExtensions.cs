using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Project;

public static class ProjectStateExtensions
{
    /// <summary>
    /// Allowed moves are Draft to Unlocked, Locked to Unlocked, Unlocked to Locked or Analyzed,
    /// Analyzed to Locked, and any other state back to Draft; any other pair, including staying in
    /// the same state, throws ProjectStateException.
    /// </summary>
    public static ProjectState AdvanceInternal(this ProjectState from, ProjectState to)
    {
        return (from, to) switch
        {
            (ProjectState.Draft, ProjectState.Unlocked) => ProjectState.Unlocked,
            (ProjectState.Locked, ProjectState.Unlocked) => ProjectState.Unlocked,
            (ProjectState.Unlocked, ProjectState.Locked) => ProjectState.Locked,
            (ProjectState.Unlocked, ProjectState.Analyzed) => ProjectState.Analyzed,
            (ProjectState.Analyzed, ProjectState.Locked) => ProjectState.Locked,
            (not ProjectState.Draft, ProjectState.Draft) => ProjectState.Draft,
            _ => throw new ProjectStateException(from, to)
        };
    }
}
