namespace Lorlemex.NpxMap.Exports;

/// <summary>
/// Field delimiter of a CSV export; it is written into the COPY options as a string literal.
/// </summary>
public readonly record struct Delimiter(string Value)
{
    public override string ToString() => "'" + Value.Replace("'", "''") + "'";
}
