/*
 * Two mirror-image operations exclude or include a run unit: each keeps only the unit's id,
 * describes itself with the unit's string form, and on Apply forwards the id to the matching
 * project method.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Project;

public class ExcludeRunUnitOperation : ProjectOperationBase
{
    private readonly RunUnitId _id;
    
    public ExcludeRunUnitOperation(RunUnit runUnit) : base($"{runUnit} was excluded")
    {
        _id = runUnit.Id;
    }
    
    public override void Apply(IExploreProject project)
    {
        project.ExcludeRunUnit(_id);
    }
}

public class IncludeRunUnitOperation : ProjectOperationBase
{
    private readonly RunUnitId _id;
    
    public IncludeRunUnitOperation(RunUnit runUnit) : base($"{runUnit} was included")
    {
        _id = runUnit.Id;
    }
    
    public override void Apply(IExploreProject project)
    {
        project.IncludeRunUnit(_id);
    }
}
