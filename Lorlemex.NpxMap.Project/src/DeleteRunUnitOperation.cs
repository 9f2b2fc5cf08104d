/*
 * Turns a run unit into a delete operation that removes the unit from a project by id when
 * applied.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Project;

public class DeleteRunUnitOperation: ProjectOperationBase
{
    private readonly RunUnitId _id;

    /// <summary>
    /// The description embeds the run unit's string form.
    /// </summary>
    public DeleteRunUnitOperation(RunUnit runUnit): base($"Deleted {runUnit}")
    {
        _id = runUnit.Id;
    }

    public override void Apply(IExploreProject project)
    {
        project.DeleteRunUnit(_id);
    }
}
