/*
 * Writes a table, or selected columns of it, to a CSV file with a DuckDB COPY statement built from
 * the delimiter, null string and force-quoted columns.
 */
using System.Collections.Generic;
using System.IO;
using DuckDB.NET.Data;

namespace Lorlemex.NpxMap.Exports;
public class CsvExportCommand(List<ColumnName> columnsToExport, Delimiter delimiter, NullString nullString, List<ColumnName> forceQuoteColumns) 
    : BaseCommand(columnsToExport), ITransformExportCommand
{
     
    private static readonly Delimiter DefaultDelimiter = new(";");
    private static readonly NullString DefaultNullString = new("");

    public CsvExportCommand() : this([], DefaultDelimiter, DefaultNullString, [])
    {
        
    }

    public void Export(DuckDBCommand command, FileInfo output, TableName tableName)
    {
        // Single quotes in the path are doubled so the path stays one SQL string literal, e.g.
        // a'b.csv becomes a''b.csv.
        command.CommandText = $"COPY {SelectQuery(tableName)} TO '{output.FullName.Replace("'", "''")}' {FormatCommand};";
        command.ExecuteNonQuery();
    }

    private string FormatCommand =>
        
        $"(FORMAT 'csv', DELIMITER {delimiter}, NULLSTR {nullString}{ForceQuoteCommand})";

    private string ForceQuoteCommand => forceQuoteColumns.Count == 0 ? "" : ", FORCE_QUOTE(" + string.Join(", ", forceQuoteColumns) + ")";
}
