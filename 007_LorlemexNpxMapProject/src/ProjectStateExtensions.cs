using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Project;

public static class ProjectStateExtensions
{
    /// <summary>
    /// Allowed moves are Locked to Unlocked, Unlocked to Locked or Analyzed, and Analyzed to
    /// Locked; any other pair, including staying in the same state, throws ProjectStateException.
    /// </summary>
    public static ProjectState AdvanceInternal(this ProjectState from, ProjectState to)
    {
        return (from, to) switch
        {
            (ProjectState.Locked, ProjectState.Unlocked) => ProjectState.Unlocked,
            (ProjectState.Unlocked, ProjectState.Locked) => ProjectState.Locked,
            (ProjectState.Unlocked, ProjectState.Analyzed) => ProjectState.Analyzed,
            (ProjectState.Analyzed, ProjectState.Locked) => ProjectState.Locked,
            _ => throw new ProjectStateException(from, to)
        };
    }
}
