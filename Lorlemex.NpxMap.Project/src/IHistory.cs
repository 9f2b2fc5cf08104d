namespace Lorlemex.NpxMap.Project;

using System.Collections.Generic;

/// <summary>
/// Interface between domain and infrastructure responsible for handling
/// the history of a project.
/// </summary>
public interface IHistory
{
    /// <summary>
    /// Gets all events in the history.
    /// </summary>
    public IEnumerable<ProjectEvent> Events { get; }

    /// <summary>
    /// Gets all events that are not yet stored persistently.
    /// </summary>
    public IEnumerable<ProjectEvent> PendingEvents { get; }

    /// <summary>
    /// Adds a new operation to the history.
    /// </summary>
    /// <param name="operation">The operation to add.</param>
    public void AddOperation(IProjectOperation operation);

    /// <summary>
    /// Stores all events in <see cref="PendingEvents"/> persistently.
    /// </summary>
    public void StoreOperations();

    /// <summary>
    /// Applies the history to a given project, making it a duplicate of this project.
    /// </summary>
    /// <param name="destination">The project to rebase.</param>
    public void Rebase(IExploreProject destination);

    /// <summary>
    /// Gets a value indicating whether this history has uncommitted
    /// events.
    /// </summary>
    /// <returns>True is there are pending events, otherwise false.</returns>
    public bool HasPendingChanges();
}
