/*
 * Writes NPX results to a CSV or Parquet file by staging them in an in-memory DuckDB table. Each
 * write creates a fresh database with a table named result, whose columns come from
 * ExportFileColumns. It appends one row per generated NpxFileDataPoint, hands the table to a CSV
 * or Parquet export command and disposes the connection. The synchronous path uses the run units
 * given at construction and computes project statistics first; the async path drains a channel and
 * generates records per run unit without them. All methods share the one connection field, so
 * writes on one instance must not overlap.
 */
using System.Threading.Channels;
using DuckDB.NET.Data;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Exports;

public class ExportFile
{
    private readonly ProjectMetadataDto _projectMetadata;
    private readonly PanelService _panelService;
    /// <summary>
    /// Run units that WriteExportFile exports; the three-argument constructor sets an empty list.
    /// </summary>
    private readonly List<RunUnitData> _runUnits;
    private readonly NormalizationType _normalizationType;

    /// <summary>
    /// Setting the connection opens it at once, so the commands and appenders created later in this
    /// class run on an open database.
    /// </summary>
    public DuckDBConnection Connection
    {
        get => _connection;
        set
        {
            _connection = value;
            _connection.Open();
        }
    }
    /// <summary>
    /// Placeholder until CreateDatabase assigns a real connection; it does not go through the
    /// setter, so it is not opened.
    /// </summary>
    private DuckDBConnection _connection = new();

    /// <summary>
    /// Closes the staging database after an export; because CreateDatabase assigns a new
    /// connection, a later write on the same instance starts from an empty database.
    /// </summary>
    private void Dispose() => Connection.Dispose();

    /// <summary>
    /// Chains to the main constructor with an empty run-unit list.
    /// </summary>
    public ExportFile(ProjectMetadataDto projectMetadata,
        PanelService panelService,
        NormalizationType normalizationType) : this(projectMetadata, panelService, [], normalizationType)
    {
        _projectMetadata = projectMetadata;
        _panelService = panelService;
    }

    public ExportFile(ProjectMetadataDto projectMetadata,
        PanelService panelService,
        List<RunUnitData> runUnits,
        NormalizationType normalizationType)
    {
        _projectMetadata = projectMetadata;
        _runUnits = runUnits;
        _panelService = panelService;
        _normalizationType = normalizationType;
    }

    /// <summary>
    /// Order matters: the path check runs before any work, the table must exist before rows are
    /// appended, and project statistics are computed over all run units before records are
    /// generated from them. If overwrite is false and the file exists, an ExploreException is
    /// thrown and no database is created.
    /// </summary>
    public void WriteExportFile(FileInfo path, ExportProfile profile, ExportFileType filetype, bool overwrite = false)
    {
        EnsureFilePath(path, overwrite);

        CreateDatabase();
        var sampleTypes = profile.GetAllowedSampleTypes();

        var stats = new StatisticsCalculation(this._panelService);
        // Project-wide QC states feed record generation, which is why this path needs the whole
        // run-unit list up front rather than streaming it.
        var projectQcStates = stats.CalculateProjectStatistics(_runUnits);
        var records = new RecordGenerator<NpxFileDataPoint>(_panelService).GenerateRecords(_runUnits, _normalizationType, sampleTypes, projectQcStates);
        AddNpxFileDataPoints(records);

        Export(path, filetype, profile);
        Dispose();
    }

    /// <summary>
    /// Reads run units from the channel one at a time and exports only after the channel is
    /// finished. No project statistics are computed on this path, so GenerateRecords receives null
    /// for them.
    /// </summary>
    public async Task WriteExportFileAsync(FileInfo path,
        ExportProfile profile,
        ExportFileType filetype,
        Channel<RunUnitData> channel,
        bool overwrite = false)
    {
        EnsureFilePath(path, overwrite);
        CreateDatabase();

        var allowedSampleTypes = profile.GetAllowedSampleTypes();

        // WaitToReadAsync returns false once the channel is completed and empty, ending the loop;
        // a channel that is never completed keeps this method waiting.
        while (await channel.Reader.WaitToReadAsync())
        {
            var runUnit = await channel.Reader.ReadAsync();
            // Relies on enum order: for NPXFile and any profile declared before it, run units not
            // marked Included are skipped; later profiles export them as well.
            if (!runUnit.Info.Included && profile <= ExportProfile.NPXFile) continue;

            // Each run unit is generated and appended as its own batch, with its own appender.
            var records = new RecordGenerator<NpxFileDataPoint>(this._panelService).GenerateRecords([runUnit], _normalizationType, allowedSampleTypes, null);
            AddNpxFileDataPoints(records);
        }

        Export(path, filetype, profile);
        Dispose();
    }


    /// <summary>
    /// Throws ExploreException when the file exists and overwrite is false; with overwrite true
    /// nothing is deleted here, so replacing the file is left to the export command.
    /// </summary>
    private void EnsureFilePath(FileInfo path, bool overwrite)
    {
        if (File.Exists(path.FullName) && !overwrite)
        {
            throw new ExploreException($"File {path} already exists");
        }
    }

    /// <summary>
    /// Each call opens a new in-memory database with no memory limit and no logging, then creates
    /// the result table in it.
    /// </summary>
    private void CreateDatabase()
    {
        Connection = DatabaseMode.Memory.CreateConnection(null, null);
        using var command = Connection.CreateCommand();

        var exportFileColumns = new ExportFileColumns();
        var columns = exportFileColumns.GetNPXFileColumns();

        // Builds the column list from ExportFileColumns, e.g. "SampleID VARCHAR, ..., Count
        // INTEGER, ExtNPX DOUBLE", so each ColumnType name must be a valid DuckDB type once
        // upper-cased.
        var create = string.Join(", ", columns
            .Select(x => x.Name + " " + x.Type.ToString().ToUpperInvariant())
            .ToList());

        command.CommandText = "CREATE TABLE result (" + create + ")";
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// The appender fills columns by position, so the AppendValue order below must match the column
    /// order in ExportFileColumns exactly: 24 values per row, from SampleID to InstrumentType.
    /// Adding, removing or reordering a column means changing both places together.
    /// </summary>
    private void AddNpxFileDataPoints(IEnumerable<NpxFileDataPoint> dataPoints)
    {
        // The using disposes the appender when the method returns, closing it before the next
        // batch is appended or the export reads the table.
        using var appender = Connection.CreateAppender("result");

        foreach (var dataPoint in dataPoints)
        {
            appender
                .CreateRow()
                .AppendValue(dataPoint.SampleId)
                .AppendValue(dataPoint.SampleType)
                .AppendValue(dataPoint.WellId)
                .AppendValue(dataPoint.PlateId)
                .AppendValue(dataPoint.DataAnalysisRefId)
                .AppendValue(dataPoint.LorlemexId)
                .AppendValue(dataPoint.UniProt)
                .AppendValue(dataPoint.Assay)
                .AppendValue(dataPoint.AssayType)
                .AppendValue(dataPoint.Panel)
                .AppendValue(dataPoint.Block)
                .AppendValue(dataPoint.Count)
                .AppendValue(dataPoint.ExtNPX)
                .AppendValue(dataPoint.NPX)
                .AppendValue(dataPoint.Normalization)
                .AppendValue(dataPoint.PcNormalizedNpx)
                .AppendValue(dataPoint.AssayQc)
                .AppendValue(dataPoint.SampleQc)
                .AppendValue(dataPoint.SoftwareVersion)
                .AppendValue(dataPoint.SoftwareName)
                .AppendValue(dataPoint.PanelDataArchiveVersion)
                .AppendValue(dataPoint.PreProcessingVersion)
                .AppendValue(dataPoint.PreProcessingSoftware)
                .AppendValue(dataPoint.InstrumentType)
                .EndRow();
        }
    }

    /// <summary>
    /// Removes semicolons and commas from the varchar columns
    /// and creates or replaces the given table with those columns
    /// </summary>
    /// <param name="tableName">Name of the table to create or replace</param>
    private void FormatTableForCsv(string tableName)
    {
        using var command = Connection.CreateCommand();

        var varCharColumns = new ExportFileColumns()
            .GetNPXFileColumns()
            .Where(x => x.Type == ColumnType.Varchar)
            .Select(y => y.Name)
            .ToList();

        var except = string.Join(", ", varCharColumns);

        // Strips both separators from each text column, e.g. "A;B,C" becomes "ABC", and keeps the
        // original name through the alias.
        var selection = varCharColumns
            .Select(x => $"REPLACE(REPLACE({x}, ';', ''), ',', '') AS {x}");

        var newselection = string.Join(", ", selection);

        // The view keeps every non-text column through EXCLUDE and puts the cleaned text columns
        // after them, so its column order differs from result. CREATE VIEW has no OR REPLACE here,
        // so this can run only once per database; that holds because every write builds a new one.
        command.CommandText =
$"""
CREATE VIEW preResult AS
SELECT result.* EXCLUDE({except}),
{newselection}
 FROM result
""";
        command.ExecuteNonQuery();

        var allColumns = string.Join(", ", new ExportFileColumns()
            .GetNPXFileColumns()
            .Select(x => x.Name));

        // Selecting the full column list restores the original column order, with the cleaned
        // text columns and the numeric ones.
        command.CommandText =
$"""
CREATE OR REPLACE TABLE {tableName} AS SELECT {allColumns} FROM preResult
""";
        command.ExecuteNonQuery();

    }
    private void Export(FileInfo path, ExportFileType fileType, ExportProfile profile)
    {
        using var command = Connection.CreateCommand();
        // Both CSV types take the same route through the cleaned csvResult table; every other file
        // type is written as Parquet from the unmodified result table.
        if (fileType == ExportFileType.Csv || fileType == ExportFileType.CsvWithHeader)
        {
            const string tableName = "csvResult";
            FormatTableForCsv(tableName);

            var export = new CsvExportCommand();
            export.Export(command, path, new TableName(tableName));
        }
        else
        {
            // Parquet gets file-level key/value metadata: the project annotations plus the fixed
            // keys that the export profile adds.
            var metadata = new ParquetMetadata();
            profile
                .GetMetadata(_projectMetadata)
                .ToList()
                .ForEach(x => metadata.Add(x.Key, x.Value));

            var export = new ParquetExportCommand(metadata);
            export.Export(command, path, new TableName("result"));
        }
    }

    /// <summary>
    /// Flattens one well, one assay and one block of a run unit into the values of a single result
    /// row.
    /// </summary>
    private sealed class NpxFileDataPoint : DataPoint
    {
        /// <summary>
        /// Holds only the default values; Create builds the filled instances.
        /// </summary>
        public NpxFileDataPoint() { }

        /// <summary>
        /// sampleIndex indexes the per-sample lists in sampleExportData and blockExportData;
        /// assayIndex indexes block.AssayQcWarns.
        /// </summary>
        private NpxFileDataPoint(RunUnitData runUnitData, NormalizationType normalizationType, BlockData block, Well well, int sampleIndex, AssayData assay, int assayIndex, SampleExportData sampleExportData, BlockExportData blockExportData)
        {
            SampleId = well.SampleId.ToString();
            SampleType = well.SampleType.ToScreamingSnakeCase();
            WellId = well.WellIndex.WellId;
            PlateId = runUnitData.Info.ExternalPlateId;
            DataAnalysisRefId = runUnitData.Info.DarId.ToString();
            LorlemexId = assay.LorlemexId.ToString();
            UniProt = assay.UniprotId.ToString();
            Assay = assay.AssayName.ToString();
            AssayType = assay.AssayType.ToExportedName();
            Panel = runUnitData.Info.Panel.ToExportedName();
            Block = block.Block.ToExportedName();
            // Control assays always export a count of 0 instead of reading the sample's count.
            Count = assay.AssayCategory == AssayCategory.Control
                ? 0
                : sampleExportData.Counts[sampleIndex].Value;

            // ExtNPX is NaN when any of these holds: no extended values exist, the block QC status
            // ranks above NormalizationOnly in enum order, the sample's block QC failed, or the
            // well's sample type is PlateControlExt. Otherwise the sample's value is used.
            ExtNPX = sampleExportData.ExtNPX.Count == 0 || block.BlockQcStatus > BlockQCStatus.NormalizationOnly ||
                     blockExportData.SampleBlockQcStatus[sampleIndex].IsFailed() ||
                     well.SampleType == Common.SampleType.PlateControlExt
                ? double.NaN
                : sampleExportData.ExtNPX[sampleIndex].Value;

            // An empty NPX list gives NaN for every row instead of indexing into it.
            NPX = sampleExportData.NPX.Count == 0
                ? double.NaN
                : sampleExportData.NPX[sampleIndex];

            // Control assays are marked EXCLUDED; every other assay reports the chosen
            // normalization type.
            Normalization = assay.AssayCategory == AssayCategory.Control
                ? "EXCLUDED"
                : normalizationType.ToExportedName();

            PcNormalizedNpx = sampleExportData.PCNormalizedNPX.Count == 0
                ? double.NaN
                : sampleExportData.PCNormalizedNPX[sampleIndex].Value;

            // Control assays report NotAssessed for assay QC and for all three inputs to SampleQC;
            // other assays use the assay warning at assayIndex and the sample's block warning,
            // failure and block status.
            AssayQc = assay.AssayCategory == AssayCategory.Control
                ? AssayQcWarn.NotAssessed.ToString()
                : block.AssayQcWarns[assayIndex].ToString();

            SampleQc = WriterHelpers.GetSampleQC(
                assay.AssayCategory == AssayCategory.Control
                    ? SampleBlockQcWarn.NotAssessed
                    : blockExportData.SampleBlockQcWarn[sampleIndex],
                assay.AssayCategory == AssayCategory.Control
                    ? SampleBlockQcFail.NotAssessed
                    : blockExportData.SampleBlockQcFail[sampleIndex],
                assay.AssayCategory == AssayCategory.Control
                    ? BlockQCStatus.NotAssessed
                    : block.BlockQcStatus);
            SoftwareVersion = runUnitData.Info.Version.SoftwareInformation.Version.ToString();
            SoftwareName = runUnitData.Info.Version.SoftwareInformation.SanitizedSoftwareName;
            PanelDataArchiveVersion = runUnitData.Info.Version.ReferenceValues.ToString();
            PreProcessingVersion = runUnitData.Info.Metadata.PreProcessingSoftware.Version;
            PreProcessingSoftware = runUnitData.Info.Metadata.PreProcessingSoftware.Name;
            // Runs without an instrument type export "NA".
            InstrumentType = runUnitData.Info.Metadata.InstrumentType?.GetEnumDescription() ?? "NA";
        }

        public string SampleId { get; private set; } = string.Empty;
        public string SampleType { get; private set; } = string.Empty;
        public string WellId { get; private set; } = string.Empty;
        public string PlateId { get; private set; } = string.Empty;
        public string DataAnalysisRefId { get; private set; } = string.Empty;
        public string LorlemexId { get; private set; } = string.Empty;
        public string UniProt { get; private set; } = string.Empty;
        public string Assay { get; private set; } = string.Empty;
        public string AssayType { get; private set; } = string.Empty;
        public string Panel { get; private set; } = string.Empty;
        public string Block { get; private set; } = string.Empty;
        public int Count { get; private set; }
        /// <summary>
        /// Doubles default to NaN so an unset measurement reads as missing rather than zero.
        /// </summary>
        public double ExtNPX { get; private set; } = double.NaN;
        public double NPX { get; private set; } = double.NaN;
        public string Normalization { get; private set; } = string.Empty;
        public double PcNormalizedNpx { get; private set; } = double.NaN;
        public string AssayQc { get; private set; } = string.Empty;
        public string SampleQc { get; private set; } = string.Empty;
        public string SoftwareVersion { get; private set; } = string.Empty;
        public string SoftwareName { get; private set; } = string.Empty;
        public string PanelDataArchiveVersion { get; private set; } = string.Empty;
        public string PreProcessingVersion { get; private set; } = string.Empty;
        public string PreProcessingSoftware { get; private set; } = string.Empty;
        public string InstrumentType { get; private set; } = string.Empty;

        /// <summary>
        /// Factory override that builds a filled data point from the record generator's arguments.
        /// </summary>
        public override DataPoint Create(RunUnitData runUnitData, NormalizationType normalizationType, BlockData block, Well well, int sampleIndex, AssayData assay, int assayIndex, ProjectStatistics projectStatistics, SampleExportData sampleExportData, BlockExportData blockExportData)
        {
            return new NpxFileDataPoint(runUnitData, normalizationType, block, well, sampleIndex, assay, assayIndex, sampleExportData, blockExportData);
        }
    }
}
