namespace Lorlemex.NpxMap.Exports;

/// <summary>
/// A cell value given in a configuration; it is written into SQL as a string literal.
/// </summary>
public readonly record struct CellValue(string Value)
{
    public override string ToString() => "'" + Value.Replace("'", "''") + "'";
}
