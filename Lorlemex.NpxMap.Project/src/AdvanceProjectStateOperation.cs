/*
 * Packages a move to a new project state as an operation that later calls AdvanceState on a given
 * project.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Project;

public class AdvanceProjectStateOperation: ProjectOperationBase
{
    private readonly ProjectState _newState;

    /// <summary>
    /// The old state is used only in the description text; Apply never reads it.
    /// </summary>
    public AdvanceProjectStateOperation(ProjectState oldState, ProjectState newState): base($"Advanced project state from {oldState.GetEnumDescription()} to {newState.GetEnumDescription()}")
    {
        _newState = newState;
    }

    public override void Apply(IExploreProject project)
    {
        project.AdvanceState(_newState);
    }
}
