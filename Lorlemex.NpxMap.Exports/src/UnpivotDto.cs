/*
 * Configuration data for an unpivot step, turned into an UnpivotOperation that folds the listed
 * columns into one key column and one value column.
 */
namespace Lorlemex.NpxMap.Exports;

public class UnpivotDto : IOperationData
{
    public required List<string> Columns { get; set; }

    public ITransformOperation Into(ExportConfigurationDto config)
    {
        return new UnpivotOperation
        {
            KeyColumn = new ColumnName(KeyColumn),
            ValueColumn = new ColumnName(ValueColumn),
            Columns = [.. Columns.Select(x => new ColumnName(x))]
        };
    }

    /// <summary>
    /// Defaults used when the configuration leaves the names unset: key column ValueType, value
    /// column Value.
    /// </summary>
    public string KeyColumn { get; set; } = "ValueType";
    public string ValueColumn { get; set; } = "Value";
}
