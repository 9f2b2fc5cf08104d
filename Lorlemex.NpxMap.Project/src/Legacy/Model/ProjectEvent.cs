namespace Lorlemex.NpxMap.Project.Legacy.Model;

/// <summary>
/// An entry of a legacy project's history.
/// </summary>
public class ProjectEvent
{
    public DateTime Timestamp { get; set; }
    public User User { get; set; } = new();
    public string Reason { get; set; } = "";
}

/// <summary>
/// A comment of a legacy project.
/// </summary>
public class ProjectComment
{
    public DateTime Timestamp { get; set; }
    public User User { get; set; } = new();
    public string Comment { get; set; } = "";
}

/// <summary>
/// The author of a legacy event or comment.
/// </summary>
public class User
{
    public string Id { get; set; } = "";
    public string Name { get; set; } = "";
}
