/*
 * Recalculates assay QC from a parquet NPX file and compares the result with the AssayQC values
 * already stored in that file. ExecuteAsync loads the file into a DuckDB table named "input" and
 * validates its columns. It then infers the product type from the Panel column, loads panel data,
 * and rebuilds a project from the plate layouts and counts. Next it reads the stored QC values and
 * lets Compare print every mismatch. The fields are filled in that order, and later steps depend
 * on earlier ones: panel data must be loaded before barcodes or lots are looked up, and _project
 * and _actualAssayQc must be set before Compare runs. A single DuckDBCommand is reused, with its
 * CommandText replaced for each query.
 */
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using DuckDB.NET.Data;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Exports;
using Lorlemex.NpxMap.Project;
using Lorlemex.NpxMap.QC;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// A command that takes a project and a panel data archive and recalculates the project assay qc.
/// </summary>
[Command("verify assay-qc", Description = "Recalculate project assay qc and compare to previous assay qc result from input. ")]
public class VerifyAssayQcCommand : ICommand
{
    private readonly ProjectFactory projectFactory;

    private readonly PanelService panelService;

    private readonly ILogger<VerifyAssayQcCommand> logger;

    /// <summary>
    /// Caches, per DarId, a map from LorlemexId to the assay's barcode pair. GetBarcodes fills it
    /// lazily, so each lot's assay list is read only once.
    /// </summary>
    private readonly Dictionary<DarId, Dictionary<LorlemexId, (ForwardBarcode forward, ReverseBarcode reverse)>> _barcodeDictionary;

    /// <summary>
    /// Holds the QC values stored in the input, keyed first by run unit (DarId plus PlateId) and
    /// then by LorlemexId. Each entry keeps the stored value and the assay name used in the report.
    /// </summary>
    private readonly Dictionary<RunUnitRecordId, Dictionary<LorlemexId, (AssayQcWarn AssayQcWarn, string Assay)>>
        _actualAssayQc;

    /// <summary>
    /// Set by GetProductType, then used to load panel data, create the project and format error
    /// messages.
    /// </summary>
    private ProductType _productType;

    /// <summary>
    /// Stays null until CreateProject has run, and Compare refuses to run without it.
    /// </summary>
    private IExploreProject? _project;

    /// <summary>
    /// Initializes a new instance of <see cref="VerifyAssayQcCommand"/>, which is used to recalculate the assay QC
    /// of a given project and compare it to the existing assay QC results from the input.
    /// </summary>
    public VerifyAssayQcCommand(ProjectFactory projectFactory, PanelService panelService, ILogger<VerifyAssayQcCommand> logger)
    {
        this.projectFactory = projectFactory;
        this.panelService = panelService;
        this.logger = logger;
        _barcodeDictionary = new Dictionary<DarId, Dictionary<LorlemexId, (ForwardBarcode, ReverseBarcode)>>();
        _actualAssayQc = new();
    }

    /// <summary>
    /// Input NPX file.
    /// </summary>
    [CommandOption("input", 'i', IsRequired = true,
        Description = "The input NPX file to check, accepted input format is .parquet")]
    public required FileInfo Input { get; set; }

    /// <summary>
    /// Panel data archive file.
    /// </summary>
    [CommandOption("panel-data-archive", 'p', IsRequired = false, Description = "Panel data archive file.")]
    public FileInfo? PanelDataArchive { get; set; }

    /// <summary>
    /// Enum value determining if temporary data should be stored persistently.
    /// </summary>
    public DatabaseMode Mode { get; set; }

    /// <summary>
    /// Optionally set a memory limit in MB. This limit must be at least 1GB.
    /// </summary>
    [CommandOption("memory-limit", IsRequired = false,
        Description = "The memory limit in MB the program should adhere to. Will default to 80% of the available system memory if not set.")]
    public int? MemoryLimit { get; set; }

    /// <inheritdoc />
    public ValueTask ExecuteAsync(IConsole console)
    {
        // Only the file name's ending is checked, and the check is case-sensitive, so a file named
        // data.PARQUET is rejected.
        if (!Input.Name.EndsWith(".parquet"))
        {
            throw new CommandException("Input must be a valid parquet file");
        }

        // The connection and command are disposed when ExecuteAsync returns, which ends the life
        // of the "input" table for in-memory use.
        using var connection = Mode.CreateConnection(MemoryLimit, logger);
        connection.Open();

        using var command = connection.CreateCommand();
        // Every later query reads from this "input" table.
        command.CreateTableFromFile(Input, new TableName("input"), logger);

        // Validation runs before panel data is loaded, so a wrong kind of file fails early with a
        // specific message.
        ValidateColumnHeaders(command);

        _productType = GetProductType(command);
        // The product type has to be known here, because CreateProject and GetBarcodes both call
        // panelService.Lot, which relies on the panel data loaded by this call.
        panelService.LoadPanelData(_productType, PanelDataArchive);

        _project = CreateProject(command);

        // This step reads the same rows a second time, this time for the stored QC values that
        // Compare checks against the recalculated ones.
        GetActualAssayQc(command);

        Compare(console);

        return default;
    }

    private void ValidateColumnHeaders(DuckDBCommand command)
    {
        // Collects the column names of the loaded table so they can be tested against the expected
        // layout.
        command.CommandText = "SELECT column_name FROM information_schema.columns WHERE table_name = 'input'";
        using var reader = command.ExecuteReader();

        var columns = new List<string>();
        while (reader.Read())
        {
            columns.Add(reader.GetString(0));
        }

        var requiredColumns = new List<string>();
        requiredColumns.Add("Panel");
        requiredColumns.Add("PlateID");
        requiredColumns.Add("SampleType");
        requiredColumns.Add("WellID");
        requiredColumns.Add("SampleID");
        requiredColumns.Add("DataAnalysisRefID");
        requiredColumns.Add("LorlemexID");
        requiredColumns.Add("Count");
        requiredColumns.Add("Assay");
        requiredColumns.Add("LorlemexID");
        requiredColumns.Add("Block");
        requiredColumns.Add("AssayQC");

        // The old-specification and CLI-export checks run before the required-column loop. Those
        // files therefore get their specific message even if they also lack required columns.
        if (columns.Contains("Assay_Warning"))
            throw new ExploreException(
                "Column \"Assay_Warning\" found. Project follows the old QC specification. Verify Assay QC check not applicable.");

        if (columns.Contains("RunIdentifier") || columns.Contains("FlowcellID"))
            throw new ExploreException(
                $"Input file \"{Input}\" is a CLI Data Export File. This tool does not support this filetype. Contact support for questions.");

        // The loop stops at the first missing column in list order. Names are compared exactly, so
        // a column called "assayqc" does not satisfy "AssayQC".
        foreach (var column in requiredColumns)
            if (columns.Contains(column) == false)
                throw new ExploreException(
                    $"Input file does not contain column \"{column}\". Verify Assay QC check not applicable");
    }

    private ProductType GetProductType(DuckDBCommand command)
    {
        command.CommandText = """
                              SELECT DISTINCT Panel 
                              FROM Input
                              """;
        using var reader = command.ExecuteReader();

        var panels = new List<string>();
        while (reader.Read())
        {
            panels.Add(reader.GetString(0));
        }

        // An empty table gives no Panel values at all, so this case is rejected before any mapping
        // is attempted.
        if (panels.Count == 0)
        {
            throw new ExploreException("Panels couldn't be found in input");
        }

        // Only the first distinct panel value decides the product type; any other panel values in
        // the file are not examined here.
        var panel = panels.FirstOrDefault();
        // Maps panel text to a product type. For example, "Explore_HT" gives ExploreHT,
        // "Oncology_II" gives Explore3072, and any unlisted name throws.
        var productType = panel switch
        {
            "Explore_HT" => ProductType.ExploreHT,
            "Reveal" => ProductType.Reveal,
            "Oncology" => ProductType.Explore3072,
            "Neurology" => ProductType.Explore3072,
            "Cardiometabolic" => ProductType.Explore3072,
            "Inflammation" => ProductType.Explore3072,
            "Oncology_II" => ProductType.Explore3072,
            "Neurology_II" => ProductType.Explore3072,
            "Cardiometabolic_II" => ProductType.Explore3072,
            "Inflammation_II" => ProductType.Explore3072,
            _ => throw new ExploreException($"Product type from panel \"{panel}\" cannot be inferred")
        };
        logger.LogDebug("ProductType is {productType}", productType);

        return productType;
    }

    private IExploreProject CreateProject(DuckDBCommand command)
    {
        // All plate layouts are imported before any run unit, because each run unit below is built
        // against its plate's layout.
        var project = projectFactory.Create(_productType);
        var plateLayouts = GetPlateLayouts(command);
        foreach (var plateLayout in plateLayouts.Values)
        {
            project.ImportPlateLayout(plateLayout);
        }

        logger.LogDebug("Platelayouts added with plateIds: {PlateIds}", plateLayouts.Keys);

        var allCounts = GetCounts(command);
        foreach (var (runUnitRecordId, counts) in allCounts)
        {
            var countsData = new CountsData(counts);
            // Plate layouts and counts both come from the same table, so every PlateID found among
            // the counts has an entry in plateLayouts.
            var runUnitData = RunUnitData.Create(panelService.Lot(runUnitRecordId.DarId), plateLayouts[runUnitRecordId.PlateId],
                countsData, null, true);
            project.ImportRunUnit(new RunUnitResult() { RunUnitData = runUnitData, Counts = countsData });
        }

        logger.LogDebug("Counts data added");

        return project;
    }

    private static Dictionary<PlateId, PlateLayout> GetPlateLayouts(DuckDBCommand command)
    {
        // DISTINCT collapses the per-assay rows into one row per well. If a WellID appears with
        // two different SampleID or SampleType values, it produces two Well entries for that
        // plate.
        command.CommandText = """
                               SELECT DISTINCT PlateID, SampleType, WellID, SampleID
                              FROM input 
                              """;

        using var reader = command.ExecuteReader();
        var plateWells = new Dictionary<PlateId, List<Well>>();
        while (reader.Read())
        {
            var plateId = new PlateId(reader.GetString(0));
            var sampleType = SampleTypeExtensions.ParseSampleType(reader.GetString(1));
            var wellIndex = new WellIndex(reader.GetString(2));
            var sampleId = new SampleId(reader.GetString(3));
            if (!plateWells.TryGetValue(plateId, out var wells))
            {
                wells = new List<Well>();
                plateWells.Add(plateId, wells);
            }

            wells.Add(new Well() { SampleId = sampleId, WellIndex = wellIndex, SampleType = sampleType });
        }

        var plateLayouts = new Dictionary<PlateId, PlateLayout>();
        foreach (var (plateId, wells) in plateWells)
        {
            // DISTINCT guarantees no row order, so wells are sorted by WellIndex before the layout
            // is built.
            var sortedWells = wells.OrderBy(well => well.WellIndex).ToList();
            plateLayouts.Add(plateId, new PlateLayout(plateId, sortedWells, null));
        }

        return plateLayouts;
    }

    private Dictionary<RunUnitRecordId, List<CountsRow>> GetCounts(DuckDBCommand command)
    {
        command.CommandText = """
                               SELECT DataAnalysisRefID, PlateID, LorlemexID, Count, WellID 
                              FROM input 
                              """;
        using var reader = command.ExecuteReader();

        var countResult = new Dictionary<RunUnitRecordId, List<CountsRow>>();
        while (reader.Read())
        {
            // Each input row becomes one CountsRow, grouped by the combination of
            // DataAnalysisRefID and PlateID.
            var darId = new DarId(reader.GetString(0));
            var plateId = new PlateId(reader.GetString(1));
            var lorlemexId = new LorlemexId(reader.GetString(2));
            var count = reader.GetInt32(3);
            // A count of 0 is stored as 1, while every other count is kept as it is.
            if (count == 0)
                count = 1;

            // The sample index is derived from the WellID text, not from a separate column.
            var sampleIndex = new SampleIndex(new WellIndex(reader.GetString(4)));
            var recordId = new RunUnitRecordId(darId, plateId);
            if (!countResult.ContainsKey(recordId))
            {
                countResult.Add(recordId, []);
            }

            // Barcodes are not read from the file. They are looked up from the panel lot by
            // LorlemexId and written back as text.
            var barcodes = GetBarcodes(darId, lorlemexId);
            countResult[recordId].Add(new CountsRow()
            {
                Count = count,
                ForwardBarcode = barcodes.forward.ToString(),
                ReverseBarcode = barcodes.reverse.ToString(),
                SampleIndex = sampleIndex
            });
        }

        return countResult;
    }

    private (ForwardBarcode forward, ReverseBarcode reverse) GetBarcodes(DarId darId, LorlemexId lorlemexId)
    {
        // On a cache hit, the dictionary indexer throws KeyNotFoundException if the LorlemexId is
        // not among that lot's assays.
        if (_barcodeDictionary.TryGetValue(darId, out var data))
        {
            return data[lorlemexId];
        }

        // On a cache miss, this builds the whole lot's map at once. ToDictionary throws if the lot
        // lists the same LorlemexId twice.
        var lorlemexIdBarcodeMap =
            panelService.Lot(darId).AllAssays().ToDictionary(assay => assay.LorlemexId,
                assay => (assay.ForwardBarcode, assay.ReverseBarcode));
        _barcodeDictionary.Add(darId, lorlemexIdBarcodeMap);

        return _barcodeDictionary[darId][lorlemexId];
    }

    private void GetActualAssayQc(DuckDBCommand command)
    {
        command.CommandText = """
                               SELECT Assay, PlateID, LorlemexID, AssayQC, DataAnalysisRefID 
                              FROM input 
                              """;

        using var reader = command.ExecuteReader();
        while (reader.Read())
        {
            var assay = reader.GetString(0);
            var plateId = new PlateId(reader.GetString(1));
            var lorlemexId = new LorlemexId(reader.GetString(2));
            // Stored QC text must be exactly NA, PASS or WARN, otherwise reading stops with an
            // exception.
            var assayQc = ToAssayQcWarn(reader.GetString(3));
            var darId = new DarId(reader.GetString(4));
            var recordId = new RunUnitRecordId(darId, plateId);

            // The input repeats each assay once per sample. Only the first row seen for a run unit
            // and LorlemexId is kept, and later rows with a different value are ignored.
            if (_actualAssayQc.ContainsKey(recordId))
            {
                if (!_actualAssayQc[recordId].ContainsKey(lorlemexId))
                {
                    _actualAssayQc[recordId].Add(lorlemexId, (assayQc, assay));
                }
            }
            else
            {
                _actualAssayQc.Add(recordId, new Dictionary<LorlemexId, (AssayQcWarn AssayQcWarn, string Assay)>()
                {
                    { lorlemexId, (assayQc, assay) }
                });
            }
        }
    }

    private void Compare(IConsole console)
    {
        // This guards the call order: Compare needs CreateProject to have run first.
        if (_project == null)
            throw new ExploreException("Project cannot be null");

        var runUnitDataValues = _project.GetAllRunUnitData();

        var errorRecords = new List<ErrorRecord>();
        foreach (var runUnitData in runUnitDataValues)
        {
            var panel = ToPanelText(runUnitData.Info.Panel);
            var darId = runUnitData.Info.DarId;
            var plateId = runUnitData.Info.PlateId;
            foreach (var blockData in runUnitData.Blocks)
            {
                var block = blockData.Block;
                var runUnitRecordId = new RunUnitRecordId(darId, plateId);
                // Pairs each assay with its position, because the recalculated QC values in
                // AssayQcWarns are indexed in the same order as GetAllAssays(false).
                foreach (var (assayData, i) in blockData.GetAllAssays(false).Select((x, i) => (x, i)))
                {
                    var localAssayQc = blockData.AssayQcWarns[i];
                    // The indexer throws KeyNotFoundException if the stored QC has no entry for
                    // this run unit or assay. Every recalculated assay must therefore appear in
                    // the input.
                    var (globalAssayQc, assay) = _actualAssayQc[runUnitRecordId][assayData.LorlemexId];
                    // A record is added only when the values differ. It keeps the recalculated
                    // value as local and the stored value as global.
                    if (globalAssayQc != localAssayQc)
                        errorRecords.Add(new ErrorRecord(plateId, panel, block, assay, localAssayQc, globalAssayQc));
                }
            }
        }

        if (errorRecords.Count == 0)
        {
            console.Output.WriteLine("AssayQC results have been checked and no errors were found.");
        }
        else
        {
            console.Output.WriteLine("AssayQC results have been checked and the following errors were found:");
            // The report is sorted by plate, then panel text, then block short name, then assay
            // name, so it lists differences in a predictable order.
            errorRecords = errorRecords
                .OrderBy(x => x.PlateId.Value)
                .ThenBy(x => x.Panel)
                .ThenBy(x => x.Block.ToShortName())
                .ThenBy(x => x.Assay)
                .ToList();

            foreach (var errorRecord in errorRecords)
            {
                // Column widths are the longest plate id and the longest assay name across all
                // records, so rows line up. For example, plate ids "P1" and "Plate12" give a plate
                // width of 7.
                var plateMaxStringLength = errorRecords.Select(x => x.PlateId.Value.Length).Max();
                var assayMaxStringLength = errorRecords.Select(x => x.Assay.Length).Max();
                var errorRecordMessage =
                    errorRecord.FormatMessage(_productType, plateMaxStringLength, assayMaxStringLength);
                console.Output.WriteLine(errorRecordMessage);
            }

            console.Output.WriteLine($"\nTotal number of differences found: {errorRecords.Count}");
        }
    }

    private static AssayQcWarn ToAssayQcWarn(string assayQcWarn)
    {
        // Matching is exact and case-sensitive, so "pass" is rejected.
        return assayQcWarn switch
        {
            "NA" => AssayQcWarn.NA,
            "PASS" => AssayQcWarn.PASS,
            "WARN" => AssayQcWarn.WARN,
            _ => throw new ExploreException($"AssayQCWarn \"{assayQcWarn}\" not recognized")
        };
    }

    private static string ToPanelText(Panel panel)
    {
        // Reverses the Panel-column mapping used in GetProductType: all eight Block panels
        // collapse to "Explore_HT", and each other panel keeps its own name.
        return panel switch
        {
            Panel.Block_1
                or Panel.Block_2
                or Panel.Block_3
                or Panel.Block_4
                or Panel.Block_5
                or Panel.Block_6
                or Panel.Block_7
                or Panel.Block_8 => "Explore_HT",
            Panel.Cardiometabolic => "Cardiometabolic",
            Panel.Inflammation => "Inflammation",
            Panel.Reveal => "Reveal",
            Panel.Neurology => "Neurology",
            Panel.Oncology => "Oncology",
            Panel.Cardiometabolic_II => "Cardiometabolic_II",
            Panel.Inflammation_II => "Inflammation_II",
            Panel.Neurology_II => "Neurology_II",
            Panel.Oncology_II => "Oncology_II",
            _ => throw new ArgumentException($"Invalid panel: {panel}")
        };
    }
}
