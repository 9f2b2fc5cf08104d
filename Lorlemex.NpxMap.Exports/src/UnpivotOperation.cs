/*
 * Turns chosen measurement columns into rows: Validate registers the new key and value columns and
 * removes the source columns from the column set, and Apply rebuilds the table with the DuckDB
 * UNPIVOT statement.
 */
using System.Collections.Generic;
using DuckDB.NET.Data;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

public class UnpivotOperation: ITransformOperation
{
    public required ColumnName KeyColumn { get; init; }
    public required ColumnName ValueColumn { get; init; }
    public required List<ColumnName> Columns { get; init; }
    
    // only COunt/NPX is supported at the moment, but we're open to things like Quantified/Calibrated columns
    private static readonly HashSet<ColumnName> ValidUnPivotColumns = new HashSet<ColumnName> { new ColumnName("NPX"), new ColumnName("Count") };

    public void Validate(ValidationContext context, ILogger logger)
    {
        logger.LogDebug("Validating {Operation}: Unpivoting columns {Columns} into Key: {Key}, Value: {Value}", nameof(UnpivotOperation), this.Columns, this.KeyColumn, this.ValueColumn);
        // Key and value columns are added before the empty check, so a name clash, such as a
        // KeyColumn already in the source, is reported first.
        context.AddColumn(KeyColumn);
        context.AddColumn(ValueColumn);
        if (Columns.Count == 0) throw new ExploreValidationException("Found no columns to perform unpivot on");
        foreach (var column in Columns)
        {
            if(!ValidUnPivotColumns.Contains(column)) throw new ExploreValidationException($"Column {column} is not a valid unpivot column, valid columns are: {string.Join(", ", ValidUnPivotColumns)}");
            context.UnpivotColumn(column);
        }
    }

    public void Apply(DuckDBCommand command, TableName tableName, ILogger logger)
    {
        // Example: with Columns [NPX, Count], KeyColumn K and ValueColumn V, each input row
        // becomes two rows, K holding the source column name and V that column's value, while the
        // other columns repeat.
        command.CommandText = $"CREATE OR REPLACE TABLE {tableName} AS (UNPIVOT {tableName} ON {string.Join(',', this.Columns)} INTO NAME {this.KeyColumn} VALUE {this.ValueColumn});";
        command.ExecuteNonQuery();   
    }
}
