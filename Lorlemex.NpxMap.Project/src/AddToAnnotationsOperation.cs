/*
 * Stores one annotation key and value; Apply writes them straight into the project's annotations
 * dictionary, overwriting any earlier value for that key.
 */
namespace Lorlemex.NpxMap.Project;

public class AddToAnnotationsOperation : ProjectOperationBase
{
    private readonly string _key;
    private readonly string _value;

    public AddToAnnotationsOperation(string key, string value) : base($"Added ({key}, {value}) to project annotations")
    {
        _key = key;
        _value = value;
    }

    
    public override void Apply(IExploreProject project)
    {
        project.ProjectInformation.Annotations[_key] = _value;
    }
}
