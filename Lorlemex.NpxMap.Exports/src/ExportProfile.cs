/*
 * Two enums, export profile and export file type, both read and written in JSON by member name
 * rather than number through JsonStringEnumConverter.
 */
using System.Text.Json.Serialization;
using DuckDB.NET.Data;
using Microsoft.Extensions.Logging;

namespace Lorlemex.NpxMap.Exports;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum ExportProfile
{
    NPXFile,
    ExtendedNPXFile,
    CliDataExportFile,
    CliDataExportFileInternal
}

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum ExportFileType
{
    AnalysisReport,
    Npx,
    ExtendedNpx,
    CliDataExport,
    CliDataExportInternal,
    NpxCsv,
    ExtendedNpxCsv
}
