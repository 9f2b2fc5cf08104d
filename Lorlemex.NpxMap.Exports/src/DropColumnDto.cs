/*
 * Builds a drop-column transform operation from a single column name string.
 */
namespace Lorlemex.NpxMap.Exports;

public record DropColumnDto(string Column) : IOperationData
{
    public ITransformOperation Into(ExportConfigurationDto config)
    {
        return new DropColumnOperation(new ColumnName(Column));
    }
}
