namespace Lorlemex.NpxMap.Exports;

/// <summary>
/// Name of a DuckDB table, written into SQL as it stands.
/// </summary>
public readonly record struct TableName(string Value)
{
    public override string ToString() => Value;
}
