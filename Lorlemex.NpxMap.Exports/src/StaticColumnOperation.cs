/*
 * Adds a text column in which every row first gets a default value that conditional UPDATEs may
 * then overwrite. Validate registers the column name and checks that any column a condition
 * compares against exists; Apply adds the column and runs one UPDATE per condition.
 */
using System.Collections.Generic;
using DuckDB.NET.Data;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

public class StaticColumnOperation: ITransformOperation
{
    public required ColumnName Name { get; init; }
    public required CellValue Default { get; init; }
    public required List<ColumnCondition> Conditions;

    public void Validate(ValidationContext context, ILogger logger)
    {
        logger.LogDebug("Validating {Operation}: Adding static column: {Name} with default value {Value}", nameof(StaticColumnOperation), Name, Default);
        context.AddColumn(Name);
        
        // let's be nice and check that the new column isn't trying to update itself based on values in itself or something else that doesn't exist 
        foreach (var condition in Conditions)
        {
            // Conditions whose right operand is not a column have nothing to check.
            if (!condition.Clause.TryGetRightColumnName(out var column)) continue;
            logger.LogDebug("Validate that column {Column} in WHERE clause exists", column);
            context.EnsureColumnExists(column); 
        }
    }
    public void Apply(DuckDBCommand command, TableName tableName, ILogger logger)
    {
        command.CommandText = $"ALTER TABLE {tableName} ADD COLUMN {Name} VARCHAR DEFAULT {Default};";
        command.ExecuteNonQuery();
        
        // Conditions run in list order, so a row matched by several ends with the last one's
        // value.
        foreach (var condition in Conditions)
        {
            command.CommandText = $"UPDATE {tableName} SET {Name} = {condition.Value} WHERE {condition.Clause};";
            command.ExecuteNonQuery();
        }
        
        logger.LogInformation("Added static column {Column}", Name);
    }
}
