/*
 * Renames one column: Validate applies the rename to the column set, which fails for required,
 * missing or clashing names, and Apply runs the matching ALTER TABLE.
 */
using DuckDB.NET.Data;
using Microsoft.Extensions.Logging;


namespace Lorlemex.NpxMap.Exports;

public class RenameColumnOperation(ColumnName From, ColumnName To): ITransformOperation
{

    public void Validate(ValidationContext context, ILogger logger)
    {
        logger.LogDebug("Validating {Operation}: Renaming column {From} to {To}", nameof(RenameColumnOperation), From, To);
        context.RenameColumn(From, To);
    }

    public void Apply(DuckDBCommand command, TableName tableName, ILogger logger)
    {
        command.CommandText = $"ALTER TABLE {tableName} RENAME COLUMN {From} TO {To};";
        command.ExecuteNonQuery();
        logger.LogInformation("Renamed column {From} to {To}", From, To);
    }
}
