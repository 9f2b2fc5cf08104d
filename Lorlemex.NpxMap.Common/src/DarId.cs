namespace Lorlemex.NpxMap.Common;

/// <summary>
/// A data analysis reference id naming one lot of the panel data archive.
/// </summary>
public readonly record struct DarId : IStringType
{
    public string Value { get; }

    public DarId(string value)
    {
        Value = value;
    }

    public override string ToString() => Value;
}
