/*
 * Wraps DuckDB commands that read parquet or CSV files: key-value metadata from a parquet footer,
 * a file's column names, or a whole file copied into a new table. Each method overwrites the
 * command's CommandText and runs it at once, so one command can serve these calls in turn. File
 * paths are embedded as SQL string literals with single quotes doubled, and GetFileOperation picks
 * the table function from the file extension.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using DuckDB.NET.Data;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

public static class DuckDBExtensions
{
    public static ParquetMetadata ParseMetadata(this DuckDBCommand command, FileInfo file)
    {
        var metadata = new ParquetMetadata();
        command.CommandText =
            $"SELECT * FROM parquet_kv_metadata('{file.FullName.Replace("'", "''")}')";
        using var result = command.ExecuteReader();
        while (result.Read())
        {
            var values = new List<string>();
            // Starts at column 1, skipping the first result column; only values returned as
            // streams are read as text, and the first two become the key and value.
            for (var i = 1; i < result.FieldCount; i++)
            {
                if (result.GetValue(i) is Stream stream)
                {
                    using (stream)
                    using (var reader = new StreamReader(stream))
                    {
                        values.Add(reader.ReadToEnd());
                    }
                }
            }
            // Rows with fewer than two stream values are dropped rather than added.
            if(values.Count > 1)
                metadata.Add(values[0], values[1]);
        }

        return metadata;
    }

    public static HashSet<ColumnName> ParseColumnHeaders(this DuckDBCommand command, FileInfo input)
    {
        // LIMIT 0 returns no rows, so only the schema is read; the HashSet drops repeated names.
        command.CommandText = $"SELECT * FROM {input.GetFileOperation()}('{input.FullName.Replace("'", "''")}') LIMIT 0;";
        using var reader = command.ExecuteReader();
        var schema = reader.GetSchemaTable();
        if (schema == null)
            return [];
        var headers = new HashSet<ColumnName>();
        foreach (DataRow row in schema.Rows)
        {
            if (row["ColumnName"] != null)
            {
                var name = row["ColumnName"].ToString() ?? throw new InvalidOperationException("ColumnName was null");
                headers.Add(new ColumnName(name));
            }
        }

        return headers;
    }

    public static void CreateTableFromFile(this DuckDBCommand command, FileInfo input, TableName tableName, ILogger logger)
    {
        command.CommandText = $"CREATE TABLE {tableName} AS SELECT * FROM {input.GetFileOperation()}('{input.FullName.Replace("'", "''")}');";
        command.ExecuteNonQuery();
        logger.LogInformation("Read input file {Input}", input.FullName);
    }

    private static string GetFileOperation(this FileInfo fileInfo)
    {
        var extension = fileInfo.Extension;
        // The match is exact and case-sensitive, so an extension such as '.CSV', or no extension,
        // throws.
        return extension switch
        {
            ".parquet" => "parquet_scan",
            ".csv" => "read_csv_auto",
            _ => throw new ExploreException("Unsupported file type for database operations: " + extension + ". Expected parquet or csv.")
        };
    }
}
