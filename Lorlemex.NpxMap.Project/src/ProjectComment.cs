namespace Lorlemex.NpxMap.Project;

/// <summary>
/// The timestamp and user are supplied by the caller, so comments loaded from a file keep their
/// original author and time.
/// </summary>
public class ProjectComment(DateTime timestamp, User user, Common.Comment comment)
{
    public DateTime Timestamp { get; init; } = timestamp;
    public User User { get; init; } = user;
    public Common.Comment Comment { get; init; } = comment;

    /// <summary>
    /// Constructs a new project comment, with the user and timestamp derived from the current context
    /// </summary>
    /// <param name="comment">the comment details to add to the project</param>
    public static ProjectComment Create(Common.Comment comment)
    {
        // Uses UTC, so timestamps do not depend on the local time zone of the machine.
        return new(DateTime.UtcNow, Project.User.CurrentUser, comment);
    }
}
