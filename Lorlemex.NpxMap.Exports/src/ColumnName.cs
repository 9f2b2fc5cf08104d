namespace Lorlemex.NpxMap.Exports;

/// <summary>
/// Name of a table column, written into SQL as it stands.
/// </summary>
public readonly record struct ColumnName(string Value)
{
    public override string ToString() => Value;
}
