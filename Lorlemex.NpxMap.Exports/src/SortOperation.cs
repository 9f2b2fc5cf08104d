/*
 * Reorders a table's rows by a list of columns, the first column taking priority and later ones
 * breaking ties; Apply replaces the table with a sorted copy of itself.
 */
using System.Collections.Generic;
using DuckDB.NET.Data;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

public class SortOperation(List<ColumnName> SortColumns) : ITransformOperation
{

    public void Validate(ValidationContext context, ILogger logger)
    {
        // An empty list is rejected because the generated ORDER BY needs at least one column.
        if (SortColumns.Count == 0) throw new ExploreValidationException("SortOperation did not specify any columns");
        foreach (var column in SortColumns)
        {
            context.EnsureColumnExists(column);
        }
    }

    public void Apply(DuckDBCommand command, TableName tableName, ILogger logger)
    {
        // Every column listed sorts ascending with NULLS LAST.
        command.CommandText = $"CREATE OR REPLACE TABLE {tableName} AS SELECT * FROM {tableName} ORDER BY {string.Join(" ASC NULLS LAST, ", SortColumns)} ASC NULLS LAST;";
        command.ExecuteNonQuery();
    }
}
