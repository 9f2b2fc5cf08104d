/*
 * An operation with a fixed migration description that cannot be applied: Apply always throws
 * UnsupportedProjectOperationException, constructed with no arguments.
 */
namespace Lorlemex.NpxMap.Project;

public class MigrateProjectOperation : ProjectOperationBase
{
    public MigrateProjectOperation() : base($"Project migration to counts QC started")
    {
    }

    public override void Apply(IExploreProject project)
    {
        throw new UnsupportedProjectOperationException();
    }
}
