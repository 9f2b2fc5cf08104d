using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text.Json.Serialization;

namespace Lorlemex.NpxMap.Project;

/// <summary>
/// Author details that are stored with events and comments and are read back through the JSON
/// constructor.
/// </summary>
public class User
{
    private static User? _currentUser;

    /// <summary>
    /// Gets the current user
    /// </summary>
    public static User CurrentUser =>
        _currentUser ??= RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
            ? new(WindowsIdentity.GetCurrent().User?.ToString() ?? Environment.MachineName,
                WindowsIdentity.GetCurrent().Name)
            : new User(Environment.MachineName, Environment.UserName);

    /// <summary>
    /// Gets a user with an unknown user identifier and name
    /// </summary>
    public static User UnknownUser() => new("0", "Unknown user");

    /// <summary>
    /// A unique identifier for the user. On Windows this is usually a SID, and typically a GUID or something from the active directory of the company
    /// </summary>
    public string Id { get; init; }

    /// <summary>
    /// The username of the user
    /// </summary>
    public string Name { get; init; }

    /// <summary>
    /// Lets System.Text.Json rebuild users through this constructor, since the properties are
    /// init-only.
    /// </summary>
    [JsonConstructor]
    public User(string id, string name)
    {
        Id = id;
        Name = name;
    }
}
