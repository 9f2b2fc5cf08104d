/*
 * Removes one column from a table: Validate takes it out of the shared validation context so later
 * checks no longer see it, and Apply runs the matching ALTER TABLE on the DuckDB table.
 */
using Microsoft.Extensions.Logging;

using DuckDB.NET.Data;

namespace Lorlemex.NpxMap.Exports;

public class DropColumnOperation : ITransformOperation
{
    private readonly ColumnName _column;

    public DropColumnOperation(ColumnName Column)
    {
        _column = Column;
    }

    public void Validate(ValidationContext context, ILogger logger)
    {
        logger.LogDebug("Validating {Operation}: Dropping column {Column}", nameof(DropColumnOperation), _column);
        context.DropColumn(_column);
    }

    public void Apply(DuckDBCommand command, TableName tableName, ILogger logger)
    {
        // IF EXISTS lets the statement succeed when the table has no column of that name.
        command.CommandText = $"ALTER TABLE {tableName} DROP COLUMN IF EXISTS {_column};";
        command.ExecuteNonQuery();
        logger.LogInformation("Dropped column {Column}", _column);
    }
}
