namespace Lorlemex.NpxMap.Common;

/// <summary>
/// The unique id of a run unit. The parameterless constructor creates a new id. A reference type:
/// a project locks on the id while it reads a run unit's files.
/// </summary>
public record RunUnitId
{
    public Guid Value { get; }

    public RunUnitId() : this(Guid.NewGuid())
    {
    }

    public RunUnitId(Guid value)
    {
        Value = value;
    }

    public RunUnitId(string value) : this(Guid.Parse(value))
    {
    }

    public override string ToString() => Value.ToString();
}
