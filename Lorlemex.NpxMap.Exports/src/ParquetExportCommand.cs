/*
 * Writes a table, or selected columns of it, to a GZIP-compressed Parquet file with a DuckDB COPY
 * statement.
 */
using System.Collections.Generic;
using System.IO;
using DuckDB.NET.Data;

namespace Lorlemex.NpxMap.Exports;
public class ParquetExportCommand(ParquetMetadata metadata, List<ColumnName> columnsToExport) : BaseCommand(columnsToExport), ITransformExportCommand
{
    private readonly ParquetMetadata _metadata = metadata;

    public ParquetExportCommand(ParquetMetadata metadata): this(metadata, [])
    {
    }
    public void Export(DuckDBCommand command, FileInfo output, TableName tableName)
    {
        command.CommandText = $"COPY {SelectQuery(tableName)} TO '{output.FullName.Replace("'", "''")}' {FormatCommand};";
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// The text from ToKvMetadataString is placed unchanged as the last COPY option, so it must
    /// itself be valid option syntax.
    /// </summary>
    private string FormatCommand =>
        "(FORMAT 'parquet', COMPRESSION 'GZIP', " +
        _metadata.ToKvMetadataString() +
        ")";

}
