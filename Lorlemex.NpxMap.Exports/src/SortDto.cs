/*
 * Converts a list of column name strings into a sort operation, keeping their order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lorlemex.NpxMap.Exports;

public record SortDto(List<string> Columns) : IOperationData
{
    /// <summary>
    /// The config argument is unused here; the result depends only on Columns.
    /// </summary>
    public ITransformOperation Into(ExportConfigurationDto config)
    {
        var mapped = new List<ColumnName>();
        mapped.AddRange(Columns.Select(x => new ColumnName(x)));
        
        return new SortOperation(mapped);
    }
}
