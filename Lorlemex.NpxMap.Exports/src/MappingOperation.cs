/*
 * Joins extra columns onto a table from a CSV lookup file keyed by one column. The key is either
 * given explicitly or taken as the file's leftmost column. Validate loads the file into a scratch
 * in-memory DuckDB connection, records its column names, checks that the key exists in the data
 * and registers every other file column as added. Apply reloads the file on the working
 * connection, warns about file keys absent from the data, LEFT JOINs the file onto the table,
 * drops the joined copy of the key and optionally fills unmatched cells with a default. Apply
 * relies on Validate having recorded the columns when no key is given.
 */
using System.Linq;

using Microsoft.Extensions.Logging;

using DuckDB.NET.Data;

using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

public class MappingOperation : ITransformOperation
{
    private readonly FileInfo _mappingFile;

    // Default is first column in file provided to _mappingFile
    // Setting this property allows the user to override
    private readonly ColumnName? _mappingColumn;
    private readonly CellValue? _defaultValue;

    /// <summary>
    /// Filled by ResolveMappingColumns during Validate and empty until then, so before Validate
    /// MappingColumn can only use an explicit key.
    /// </summary>
    private List<ColumnName> _mappingColumns;

    public MappingOperation(FileInfo mappingFile, ColumnName? mappingColumn, CellValue? defaultValue)
    {
        _mappingFile = mappingFile;
        _mappingColumn = mappingColumn;
        _defaultValue = defaultValue;
        _mappingColumns = new List<ColumnName>();
    }

    private ColumnName MappingColumn => _mappingColumn ?? _mappingColumns.First();

    /// <summary>
    /// Doubles each single quote so the path fits inside the single-quoted SQL string passed to
    /// read_csv_auto; a'b.csv becomes a''b.csv.
    /// </summary>
    private string MappingFileLiteral => _mappingFile.FullName.Replace("'", "''");

    public void Validate(ValidationContext context, ILogger logger)
    {
        logger.LogDebug(
            "Validating {Operation}: Using mapping file: {MappingFile}",
            nameof(MappingOperation),
            _mappingFile.FullName
        );

        // The scratch connection and its mappings table are disposed when this method returns;
        // only the column list survives on the instance.
        using var connection = DatabaseMode.Memory.CreateConnection(null, logger);
        connection.Open();
        using var command = connection.CreateCommand();

        var tableName = new TableName("mappings");

        command.CommandText = $"CREATE OR REPLACE TABLE {tableName} AS SELECT * FROM read_csv_auto('{MappingFileLiteral}');";
        command.ExecuteNonQuery();
        ResolveMappingColumns(command, tableName, logger);

        context.EnsureColumnExists(MappingColumn);

        // Every column other than the key column counts as added.
        var additionalColumns = _mappingColumns.Where(x => x != MappingColumn);
        foreach (var addition in additionalColumns)
        {
            context.AddColumn(addition);
        }
    }

    private void ResolveMappingColumns(DuckDBCommand command, TableName tableName, ILogger logger)
    {
        // The first name returned here becomes the default key when no column was given
        // explicitly.
        command.CommandText = $"SELECT column_name FROM information_schema.columns WHERE table_name = '{tableName}'";
        using var reader = command.ExecuteReader();
        var columns = new List<ColumnName>();
        while (reader.Read())
        {
            columns.Add(new ColumnName(reader.GetString(0)));
        }

        if (columns.Count == 0)
        {
            throw new ExploreValidationException($"Unable to parse any columns from mappings file: {_mappingFile.FullName}");
        }

        _mappingColumns = columns;

        // An explicit key that is not one of the file's columns fails here, during validation,
        // rather than in the join.
        if (_mappingColumn.HasValue && !_mappingColumns.Contains(_mappingColumn.Value))
        {
            throw new ExploreValidationException($"Specified mapping column {_mappingColumn} does not exist in mappings file {_mappingFile.FullName}");
        }

        if (_mappingColumn.HasValue)
        {
            logger.LogInformation("Using explicitly provided mapping column: {Column}", MappingColumn);
        }
        else
        {
            logger.LogInformation("Using leftmost column in mappings file: {Column}", MappingColumn);
        }
    }

    public void Apply(DuckDBCommand command, TableName tableName, ILogger logger)
    {
        var mappingTableName = new TableName("mappings");

        command.CommandText = $"CREATE OR REPLACE TABLE {mappingTableName} AS SELECT * FROM read_csv_auto('{MappingFileLiteral}');";
        command.ExecuteNonQuery();

        logger.LogInformation("Parsed mapping file {File} as table {Table}", _mappingFile.FullName, tableName);

        CheckUnmappedMappingValues(command, mappingTableName, tableName, logger);

        // LEFT JOIN keeps every data row, and rows whose key has no match get NULL in each added
        // column. A key repeated in the file would duplicate data rows, which the check in
        // ReadMappingValuesFromMappingTable prevents.
        command.CommandText = $"CREATE OR REPLACE TABLE {tableName} AS SELECT i.*, m.* FROM {tableName} i LEFT JOIN {mappingTableName} m ON i.{MappingColumn} = m.{MappingColumn};";
        command.ExecuteNonQuery();

        // The join keeps both key columns; the copy from the mapping table carries the _1 suffix
        // and is removed here, so the original key column stays.
        command.CommandText = $"ALTER TABLE {tableName} DROP COLUMN {MappingColumn}_1;";
        command.ExecuteNonQuery();

        logger.LogInformation("Dropped redundant mapping column {Column}", MappingColumn);

        // Fills only the non-key columns, and only cells the join left NULL: unmatched rows as
        // well as cells already empty in the file.
        if (_defaultValue != null)
        {
            foreach (var mappingColumn in _mappingColumns.Where(x => x != MappingColumn))
            {
                command.CommandText = $"UPDATE {tableName} SET {mappingColumn} = {_defaultValue} WHERE {mappingColumn} IS NULL";
                command.ExecuteNonQuery();

                logger.LogInformation("Applied default value on column {Column}", mappingColumn);
            }
        }

        logger.LogInformation("Applied mappings from {Mappings}", _mappingFile.FullName);
    }

    private void CheckUnmappedMappingValues(DuckDBCommand command, TableName mappingTable, TableName dataTable, ILogger logger)
    {
        var mappingValues = ReadMappingValuesFromMappingTable(command, mappingTable);
        var dataValues = ReadMappingValuesFromDataTable(command, dataTable);

        foreach (var mappingValue in mappingValues)
        {
            if (!dataValues.Contains(mappingValue))
            {
                logger.LogWarning("Mapping value \"{Value}\" is not present in original dataset and will not be present after LEFT JOIN operation", mappingValue);
            }
        }
    }

    private HashSet<string> ReadMappingValuesFromMappingTable(DuckDBCommand command, TableName tableName)
    {
        command.CommandText = $"SELECT {MappingColumn} FROM {tableName};";
        using var reader = command.ExecuteReader();
        var values = new HashSet<string>();
        while (reader.Read())
        {
            var value = reader.GetString(0);
            // A repeated key stops the whole operation with a validation error before the join
            // runs.
            if (values.Contains(value))
            {
                throw new ExploreValidationException($"Mapping file {_mappingFile.FullName} contains duplicate mapping value: {value}");
            }
            values.Add(value);
        }
        return values;
    }

    private HashSet<string> ReadMappingValuesFromDataTable(DuckDBCommand command, TableName tableName)
    {
        command.CommandText = $"SELECT DISTINCT {MappingColumn} FROM {tableName};";
        using var reader = command.ExecuteReader();
        var values = new HashSet<string>();
        while (reader.Read())
        {
            // NULL keys are skipped, since SQL equality never matches NULL in the join.
            if (reader.IsDBNull(0))
            {
                continue;
            }
            values.Add(reader.GetString(0));
        }
        return values;
    }
}
