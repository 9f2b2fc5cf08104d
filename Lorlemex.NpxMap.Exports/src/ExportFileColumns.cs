/*
 * Defines the ordered column layout of the NPX export table. The list order sets the column order
 * of the result table, the value order that ExportFile's appender must follow and the final CSV
 * column order. Each ColumnType name becomes a SQL type when upper-cased.
 */
namespace Lorlemex.NpxMap.Exports;

public class ExportFileColumns
{
    /// <summary>
    /// All 24 columns belong to NPXFile, so GetNPXFileColumns returns the whole list in this order.
    /// </summary>
    private readonly List<ExportFileColumn> _columns = [
        new (ExportProfile.NPXFile, "SampleID", ColumnType.Varchar),
        new (ExportProfile.NPXFile, "SampleType", ColumnType.Varchar),
        new (ExportProfile.NPXFile, "WellID", ColumnType.Varchar),
        new (ExportProfile.NPXFile, "PlateID", ColumnType.Varchar),
        new (ExportProfile.NPXFile, "DataAnalysisRefID", ColumnType.Varchar),
        new (ExportProfile.NPXFile, "LorlemexID", ColumnType.Varchar),
        new (ExportProfile.NPXFile, "UniProt", ColumnType.Varchar),
        new (ExportProfile.NPXFile, "Assay", ColumnType.Varchar),
        new (ExportProfile.NPXFile, "AssayType", ColumnType.Varchar),
        new (ExportProfile.NPXFile, "Panel", ColumnType.Varchar),
        new (ExportProfile.NPXFile, "Block", ColumnType.Varchar),
        new (ExportProfile.NPXFile, "Count", ColumnType.Integer),
        new (ExportProfile.NPXFile, "ExtNPX", ColumnType.Double),
        new (ExportProfile.NPXFile, "NPX", ColumnType.Double),
        new (ExportProfile.NPXFile, "Normalization", ColumnType.Varchar),
        new (ExportProfile.NPXFile, "PCNormalizedNPX", ColumnType.Double),
        new (ExportProfile.NPXFile, "AssayQC", ColumnType.Varchar),
        new (ExportProfile.NPXFile, "SampleQC", ColumnType.Varchar),
        new (ExportProfile.NPXFile, "SoftwareVersion", ColumnType.Varchar),
        new (ExportProfile.NPXFile, "SoftwareName", ColumnType.Varchar),
        new (ExportProfile.NPXFile, "PanelDataArchiveVersion", ColumnType.Varchar),
        new (ExportProfile.NPXFile, "PreProcessingVersion", ColumnType.Varchar),
        new (ExportProfile.NPXFile, "PreProcessingSoftware", ColumnType.Varchar),
        new (ExportProfile.NPXFile, "InstrumentType", ColumnType.Varchar)
    ];

    /// <summary>
    /// Returns a new list on each call, so a caller can change the list without affecting this
    /// layout.
    /// </summary>
    public List<ExportFileColumn> GetNPXFileColumns() =>
        _columns.Where(x => x.Profile == ExportProfile.NPXFile).ToList();
}
