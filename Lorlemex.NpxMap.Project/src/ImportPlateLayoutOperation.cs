/*
 * Wraps a plate layout as a history operation described by its plate id; Apply passes the stored
 * layout to the project's ImportPlateLayout.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Project;

public class ImportPlateLayoutOperation : ProjectOperationBase
{
    private readonly PlateLayout _plateLayout;
    
    public ImportPlateLayoutOperation(PlateLayout plateLayout) : base($"Imported plate layout {plateLayout.PlateId}")
    {
        _plateLayout = plateLayout;
    }
    
    public override void Apply(IExploreProject project)
    {
        project.ImportPlateLayout(_plateLayout);
    }
}
