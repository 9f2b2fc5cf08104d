/*
 * Marks fields as parquet columns with documentation text; PrepareSchema includes a field only
 * when its Profile is at or below the requested export profile.
 */
using System;

namespace Lorlemex.NpxMap.Exports;

[AttributeUsage(AttributeTargets.Field)]
public class ParquetDescriptionAttribute : Attribute
{
    public ColumnScope Scope { get; set; }
    public ExportProfile Profile { get; set; } = ExportProfile.CliDataExportFileInternal;
    public string Description { get; set; } = "";
    public string Example { get; set; } = "";
    public string Reference { get; set; } = "";
    public string TypeOfCanBeNaN { get; set; } = "";
}
