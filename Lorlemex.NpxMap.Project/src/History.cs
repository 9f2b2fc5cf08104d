/*
 * Keeps the session's operations pending until StoreOperations turns each into an event, appends
 * them to the stored events and clears the pending list. Rebase replays the pending operations, in
 * the order added, onto another project of the same product type.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Project;

internal class History(ProductType productType, PanelService panelService) : IHistory
{
    private readonly List<IProjectOperation> _operations = [];
    private List<ProjectEvent> _events = [];
    public IEnumerable<ProjectEvent> Events => _events;
    /// <summary>
    /// Rebuilt on every enumeration, so software and panel versions are read at that moment, not
    /// when the operation was added.
    /// </summary>
    public IEnumerable<ProjectEvent> PendingEvents => _operations.Select(x => x.Event(SoftwareInformation.Current, panelService.Version));

    internal History(ProductType productType, PanelService panelService, List<ProjectEvent> events) : this(productType, panelService)
    {
        _events = events;
    }

    public void AddOperation(IProjectOperation operation)
    {
        _operations.Add(operation);
    }

    public void StoreOperations()
    {
        _events.AddRange(_operations.Select(x => x.Event(SoftwareInformation.Current, panelService.Version)));
        _operations.Clear();
    }

    public void Rebase(IExploreProject destination)
    {
        if (productType != destination.ProductType)
        {
            throw new ProjectException("Cannot rebase projects of different product types");
        }

        foreach (var op in _operations)
        {
            try
            {
                op.Apply(destination);
            }
            catch (ProjectException e)
            {
                // Stops at the first failing operation; earlier ones stay applied to the
                // destination, and the failing operation travels with the exception.
                throw new RebaseProjectException("Some operations in the current session can not be applied to the destination project", e, op);
            }
        }
    }

    /// <summary>
    /// AdvanceProjectStateOperation alone counts as no change; the exact type test means its
    /// subclasses would count.
    /// </summary>
    public bool HasPendingChanges() => _operations.Any(x => x.GetType() != typeof(AdvanceProjectStateOperation));
}
