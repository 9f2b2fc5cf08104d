/*
 * Rounds one numeric column in place to a set number of decimals. Validate only confirms the
 * column exists, since the context knows names but not types; Apply then reads the column's type
 * from information_schema, rejects anything but FLOAT or DOUBLE, and runs an UPDATE with ROUND or
 * ROUND_EVEN.
 */
using System;
using DuckDB.NET.Data;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

public class RoundingOperation(ColumnName Column, RoundingValue Decimals, RoundingType Type) : ITransformOperation
{

    public void Validate(ValidationContext context, ILogger logger)
    {
        logger.LogDebug("Validating {Operation}: Rounding column {From} to {Decimals} decimals", nameof(RoundingOperation), Column, Decimals);
        context.EnsureColumnExists(Column);
    }

    public void Apply(DuckDBCommand command, TableName tableName, ILogger logger)
    {
        // The same command object is reused: the reader in GetDataType is disposed when that
        // method returns, before CommandText is replaced for the UPDATE.
        ValidateDataType(command, tableName, logger);
        command.CommandText = $"UPDATE {tableName} SET {Column} = {OperationName}({Column}, {Decimals});";
        command.ExecuteNonQuery();
    }

    private void ValidateDataType(DuckDBCommand command, TableName tableName, ILogger logger)
    {
        var dataType = GetDataType(command, tableName);
        
        switch (dataType)
        {
            case "FLOAT":
                // Too many decimals only logs a warning; the rounding still runs.
                if (Decimals.Value > 6) logger.LogWarning("Rounding FLOAT column {Column} to more than 6 decimals", Column);
                break;
            case "DOUBLE":
                if (Decimals.Value > 15) logger.LogWarning("Rounding DOUBLE column {Column} to more than 15 decimals", Column);
                break;
            default:
                throw new ExploreValidationException($"Unable to round {Column} with data type: {dataType}");
        }
    }

    private string? GetDataType(DuckDBCommand command, TableName tableName)
    {
        command.CommandText = $"SELECT data_type FROM information_schema.columns WHERE table_name = '{EscapeLiteral(tableName.ToString())}' AND column_name = '{EscapeLiteral(Column.ToString())}'";
        using var reader = command.ExecuteReader();
        while (reader.Read())
        {
            
            // Returns the first matching row's type; with no match the loop never runs and null
            // reaches the default case, which throws.
            return reader.GetString(0);
        }
        return null;
    }

    private static string EscapeLiteral(string? value) => value?.Replace("'", "''") ?? "";

    /// <summary>
    /// Example: 2.5 rounded to 0 decimals gives 3 with ROUND and 2 with ROUND_EVEN.
    /// </summary>
    private string OperationName => Type switch
    {
        RoundingType.Common => "ROUND",
        RoundingType.BankersRounding => "ROUND_EVEN",
        _ => throw new InvalidOperationException($"Unknown {nameof(RoundingType)}: {Type}")
    };
}
