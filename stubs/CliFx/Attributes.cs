// Stand-in for the CliFx library, written for this project (CliFx is not served here).
namespace CliFx.Attributes;

/// <summary>
/// Marks a command type and gives its name: space-separated words, e.g. "project create".
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class CommandAttribute(string name) : Attribute
{
    public string Name { get; } = name;

    public string? Description { get; set; }
}

/// <summary>
/// Binds a property to a named option: --name and/or -s.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class CommandOptionAttribute : Attribute
{
    public CommandOptionAttribute(string name, char shortName)
    {
        Name = name;
        ShortName = shortName;
    }

    public CommandOptionAttribute(string name)
    {
        Name = name;
    }

    public CommandOptionAttribute(char shortName)
    {
        ShortName = shortName;
    }

    public string? Name { get; }

    /// <summary>
    /// Null when the option has no short name.
    /// </summary>
    public char? ShortName { get; }

    public bool IsRequired { get; set; }

    public string? Description { get; set; }
}

/// <summary>
/// Binds a property to a positional argument that follows the command name.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class CommandParameterAttribute(int order) : Attribute
{
    public int Order { get; } = order;

    /// <summary>
    /// The name shown in help; the property name in kebab case when not set.
    /// </summary>
    public string? Name { get; set; }

    public bool IsRequired { get; set; } = true;

    public string? Description { get; set; }
}
