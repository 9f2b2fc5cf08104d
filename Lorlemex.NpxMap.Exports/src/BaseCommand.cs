/*
 * Picks the COPY source: the table name alone, or a subquery of only the listed columns.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lorlemex.NpxMap.Exports;

public abstract class BaseCommand(List<ColumnName> ColumnsToExport)
{
    protected string SelectQuery(TableName tableName) =>
        ColumnsToExport.Count == 0 ? tableName.Value : $"(SELECT {string.Join(", ", ColumnsToExport)} FROM {tableName})";
}
