/*
 * Describes one export column by its profile, its name and its column type, which is turned into a
 * DuckDB type.
 */
namespace Lorlemex.NpxMap.Exports;

public class ExportFileColumn
{
    public ExportFileColumn(ExportProfile profile, string name, ColumnType columnType)
    {
        Profile = profile;
        Name = name;
        Type = columnType;
    }

    public ExportProfile Profile { get; init; }
    public string Name { get; init; }
    public ColumnType Type { get; init; }
}
