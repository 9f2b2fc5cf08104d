using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Project;

/// <summary>
/// Represents an operation that can be applied to a project.
/// <remarks>
/// An implementation of this interface should be immutable and contain all necessary information to apply the operation to a project.
/// This interface is intended to be used for applying operations at a later point in time and maybe even after a serialization and deserialization round trip.
/// No access to the project properties should be necessary to apply the operation.
/// </remarks>
/// </summary>
public interface IProjectOperation
{
    /// <summary>
    /// Implementations are immutable, so Id and Timestamp stay fixed across serialization round
    /// trips.
    /// </summary>
    Guid Id { get; }
    DateTime Timestamp { get; }
    string Description { get; }
    /// <summary>
    /// Defaults to the user running the process when the event is built, not necessarily the one
    /// who created the operation.
    /// </summary>
    User User => User.CurrentUser;

    /// <summary>
    /// Applies the operation to the given project. The project should be updated according to the operation.
    /// </summary>
    /// <param name="project">the project to apply this operation to</param>
    /// <exception cref="ProjectException">exception thrown if the operation can't be applied</exception>
    void Apply(IExploreProject project);

    /// <summary>
    /// Builds the history entry for this operation; it is called again each time pending events are
    /// listed and when operations are stored.
    /// </summary>
    ProjectEvent Event(SoftwareInformation softwareInformation, Version panelDataArchive) => new(Timestamp, User, softwareInformation, panelDataArchive, Description);
}
