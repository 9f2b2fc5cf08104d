/*
 * An operation that carries only a description and throws UnsupportedProjectOperationException
 * with that description whenever it is applied.
 */
namespace Lorlemex.NpxMap.Project;

public class UnsupportedProjectOperation : ProjectOperationBase
{
    public UnsupportedProjectOperation(string description) : base(description)
    {
    }

    public override void Apply(IExploreProject project)
    {
        throw new UnsupportedProjectOperationException(Description);
    }
}
