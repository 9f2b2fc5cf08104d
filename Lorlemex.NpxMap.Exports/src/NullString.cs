namespace Lorlemex.NpxMap.Exports;

/// <summary>
/// Text written for null cells in a CSV export; it is written into the COPY options as a string literal.
/// </summary>
public readonly record struct NullString(string Value)
{
    public override string ToString() => "'" + Value.Replace("'", "''") + "'";
}
