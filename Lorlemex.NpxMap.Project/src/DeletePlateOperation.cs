/*
 * Turns a plate layout into a delete operation that removes the layout from a project when
 * applied.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Project;

public class DeletePlateOperation: ProjectOperationBase
{
    private readonly PlateId _plateId;

    public DeletePlateOperation(PlateLayout plateLayout): base($"Deleted plate layout {plateLayout.PlateId}")
    {
        // Only the id is kept, and Apply works from it alone.
        _plateId = plateLayout.PlateId;
    }

    public override void Apply(IExploreProject project)
    {
        project.DeletePlateLayout(_plateId);
    }
}
