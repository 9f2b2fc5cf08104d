/*
 * Builds one set of exported files per test class through xUnit's class fixture: a generated panel
 * data archive, two plate layouts, an Explore HT counts run and a runs.json, exported four ways
 * with `runs` and `project export`. The tests feed those parquet files to transform, pav, verify
 * assay-qc and benchmark, then check exit codes, messages and what was written. Every command is a
 * separate program run through CliRunner. ReadParquet reads results back with an in-memory DuckDB
 * query. Constructor order matters: the archive must exist before Run passes it, and runs.json
 * names the run folder and layout files made before it.
 */
using System.Security.Cryptography;
using DuckDB.NET.Data;

namespace Lorlemex.NpxMap.Tests.Cli;

/// <summary>
/// Exported files made once through the program, as a user makes them: a fake panel data archive,
/// two plate layouts, an Explore HT run, `runs` (NPX, Extended NPX) and `project create` +
/// `project export` (NPX, Extended NPX).
/// </summary>
public sealed class PostProcessingFixture : IDisposable
{
    /// <summary>
    /// Created when the fixture is built; every input and export below lives under it, so one
    /// recursive delete in Dispose removes them all, while each test instance writes to its own
    /// scratch folder.
    /// </summary>
    public string Dir { get; } = Directory.CreateTempSubdirectory("npx-post-").FullName;
    public string Archive { get; }
    /// <summary>
    /// Each export property holds the path of the single parquet file Export found in its own
    /// subfolder, so tests can read or transform it without knowing the generated file name.
    /// </summary>
    public string RunsNpx { get; }
    public string RunsExtendedNpx { get; }
    public string ProjectNpx { get; }
    public string ProjectExtendedNpx { get; }

    public PostProcessingFixture()
    {
        // Set before any Run call, because Run hands this path to every command it starts.
        Archive = Path.Combine(Dir, "panel.dat");
        Ok(CliRunner.Run("generate", "fake-panel-data-archive", "-o", Archive,
            "-n", "25", "25", "25", "25", "25", "25", "25", "25", "-v", "1.0.0", "-m", "1.0.0"));
        // Plate layouts are taken from the generator's standard output; seed 1 with the default
        // index plate and seed 2 with index plate B give two layouts, saved under the names
        // runs.json refers to.
        File.WriteAllText(Path.Combine(Dir, "plateA.csv"), Ok(CliRunner.Run("generate", "plate-layout", "-s", "1")));
        File.WriteAllText(Path.Combine(Dir, "plateB.csv"),
            Ok(CliRunner.Run("generate", "plate-layout", "-s", "2", "--index-plate", "B")));
        // Eight ids built from the index, e.g. i = 1 gives D10000X and i = 8 gives D80000X; the
        // same array goes to the run generator and into runs.json.
        var darIds = Enumerable.Range(1, 8).Select(i => $"D{i}0000X").ToArray();
        // The collection expression spreads all eight ids after -d as separate arguments.
        Ok(Run(["generate", "explore-ht", "-o", Path.Combine(Dir, "counts"), "-s", "1",
            "-a", Path.Combine(Dir, "plateA.csv"), "-b", Path.Combine(Dir, "plateB.csv"), "-d", .. darIds]));
        // The run's folder is the one holding run_metadata.json; Single fails the fixture if the
        // generator wrote none or more than one.
        var runFolder = Directory.GetFiles(Path.Combine(Dir, "counts"), "run_metadata.json", SearchOption.AllDirectories)
            .Select(Path.GetDirectoryName).Single()!;

        // Sixteen run-unit objects, plate outermost: A with Block_1 to Block_8, then B with
        // Block_1 to Block_8. The $$ raw string keeps single braces literal and reads {{...}} as
        // interpolation.
        var runUnits = string.Join(",", from plate in new[] { "A", "B" }
            from block in Enumerable.Range(1, 8)
            select $$"""{"plateLayout": "plate{{plate}}", "libraryNumber": 1, "indexPlate": "{{plate}}", "panel": "Block_{{block}}", "included": true}""");
        var runs = Path.Combine(Dir, "runs.json");
        // Each plateId matches the plateLayout name used in the run units, and the selected ids
        // are the eight ids quoted and joined with commas.
        File.WriteAllText(runs, $$"""
            {"projectName": "PostProcessing", "productType": "ExploreHT", "normalization": "PlateControl",
             "selectedDataAnalysisRefIds": [{{string.Join(",", darIds.Select(d => $"\"{d}\""))}}],
             "plateLayouts": [{"path": "plateA.csv", "plateId": "plateA"}, {"path": "plateB.csv", "plateId": "plateB"}],
             "runs": [{"path": "{{runFolder}}", "runUnits": [{{runUnits}}]}]}
            """);

        // Both runs exports read the same runs.json and archive; only the -t type differs.
        RunsNpx = Export("runs-npx", "runs", "-i", runs, "-p", Archive, "-t", "NPX");
        RunsExtendedNpx = Export("runs-ext", "runs", "-i", runs, "-p", Archive, "-t", "ExtendedNPX");
        var project = Path.Combine(Dir, "project");
        // project create writes a project folder from the same runs.json, which both project
        // exports then read.
        Ok(Run("project", "create", "-o", project, "-i", runs, "-p", Archive));
        ProjectNpx = Export("project-npx", "project", "export", "-i", project, "-p", Archive, "--npx");
        ProjectExtendedNpx = Export("project-ext", "project", "export", "-i", project, "-p", Archive, "--extended-npx");
    }

    /// <summary>Runs an exporting command into a new folder and returns the one parquet file it wrote.</summary>
    private string Export(string folder, params string[] args)
    {
        // Each export gets a folder of its own, so the parquet lookup below sees only this
        // command's output.
        var output = Path.Combine(Dir, folder);
        Directory.CreateDirectory(output);
        // -o and the folder are appended after the caller's arguments.
        Ok(Run([.. args, "-o", output]));
        // Single fails the fixture if the command wrote no parquet file or more than one.
        return Directory.GetFiles(output, "*.parquet").Single();
    }

    /// <summary>npx-map-cli with NPX_MAP_PANEL_DATA_ARCHIVE set to the generated archive.</summary>
    public CliRunner.Result Run(params string[] args) =>
        CliRunner.RunProgram(typeof(Lorlemex.NpxMap.Cli.Program).Assembly.Location, Archive, args);

    /// <summary>
    /// The assertion message joins standard error and standard output so a failing command shows
    /// both; standard output is returned so callers can save generated text straight to a file.
    /// </summary>
    public static string Ok(CliRunner.Result result)
    {
        Assert.True(result.ExitCode == 0, result.Error + result.Output);
        return result.Output;
    }

    /// <summary>Column names, in order, and rows of a parquet file.</summary>
    public static (List<string> Columns, List<object?[]> Rows) ReadParquet(string path)
    {
        // An in-memory database, so nothing is written to disk; the file path is bound as the
        // $path parameter instead of being spliced into the SQL text.
        using var connection = new DuckDBConnection("Data Source=:memory:");
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT * FROM read_parquet($path)";
        command.Parameters.Add(new DuckDBParameter("path", path));
        using var reader = command.ExecuteReader();
        // Names are taken in the file's column order, which tests compare against expected lists.
        var columns = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToList();
        var rows = new List<object?[]>();
        while (reader.Read())
        {
            // Database nulls become C# null so tests can compare with null; other values stay as
            // the boxed objects the reader returns.
            rows.Add(Enumerable.Range(0, reader.FieldCount).Select(i => reader.IsDBNull(i) ? null : reader.GetValue(i)).ToArray());
        }
        return (columns, rows);
    }

    public void Dispose() => Directory.Delete(Dir, true);
}

/// <summary>
/// Transform, transform template, pav, verify assay-qc and the benchmarks run through the
/// program on files the program exported, with their output read back.
/// </summary>
public class PostProcessingTests(PostProcessingFixture files) : IClassFixture<PostProcessingFixture>, IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a scratch folder of its own,
    /// removed in Dispose.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("npx-post-test-").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    private string Write(string name, string text)
    {
        var path = Path.Combine(_dir, name);
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void Transform_TemplateConfig_WritesCsvWithLogAndChecksum()
    {
        // The config is the template's standard output; mappings.csv is written beside it in the
        // same scratch folder.
        var config = Write("config.json", PostProcessingFixture.Ok(CliRunner.Run("transform", "template")));
        // Only Sample_1_Qc1 is mapped, to cohort G1; the header check below expects the Cohort
        // column this mapping adds.
        Write("mappings.csv", "SampleID;Cohort\nSample_1_Qc1;G1\n");
        var output = Path.Combine(_dir, "out.csv");
        var log = Path.Combine(_dir, "sql.log");

        PostProcessingFixture.Ok(CliRunner.Run("transform", "-i", files.RunsNpx, "-o", output, "-c", config,
            "--log", log, "--checksum"));

        // With the header split on ';', SampleType is index 1, Cohort index 21 and ValueType index
        // 23, the indexes the checks below use.
        var lines = File.ReadAllLines(output);
        Assert.Equal("SampleID;SampleType;WellID;PlateID;DarID;\"UniProt\";\"Assay\";AssayType;Panel;Block;ExtNPX;" +
                     "Normalization;PCNormalizedNPX;AssayQC;SampleQC;SoftwareVersion;SoftwareName;PanelDataArchiveVersion;" +
                     "PreProcessingVersion;PreProcessingSoftware;InstrumentType;Cohort;NewColumn;ValueType;Value", lines[0]);
        var rows = lines.Skip(1).Select(l => l.Split(';')).ToList();
        Assert.NotEmpty(rows);
        Assert.All(rows, r => Assert.Equal("SAMPLE", r[1]));
        // ValueType holds only Count and NPX, the two columns the log shows being unpivoted, so
        // each input row appears once per value type.
        Assert.Equal(["Count", "NPX"], rows.Select(r => r[23]).Distinct().Order());
        // Samples missing from the mapping get a quoted NA cohort; the mapped one gets G1.
        Assert.Equal(["\"NA\"", "G1"], rows.Select(r => r[21]).Distinct().Order());
        // --log writes the SQL that ran to this file.
        Assert.Contains("UNPIVOT result ON Count,NPX", File.ReadAllText(log));
        // --checksum writes checksum.txt next to the output, holding the SHA-256 of the output
        // file in hex; it is trimmed and lowercased before the compare.
        Assert.Equal(Convert.ToHexStringLower(SHA256.HashData(File.ReadAllBytes(output))),
            File.ReadAllText(Path.Combine(_dir, "checksum.txt")).Trim().ToLowerInvariant());
    }

    [Fact]
    public void Transform_ParquetOut_FileDatabase_KeepsExportedColumnOrderAndNeedsOverwrite()
    {
        // Filters drop three control assay types, PlateID is renamed to Plate, NPX is rounded to
        // one decimal and rows are sorted by Plate then SampleID; exportedColumns sets which
        // columns are written and in what order.
        var config = Write("config.json", """
            {"version": 1, "fileType": "Parquet",
             "operations": [
               {"type": "Filters", "data": [{"column": "AssayType", "filterType": "exclude", "values": ["ext_ctrl", "inc_ctrl", "amp_ctrl"]}]},
               {"type": "RenameColumn", "data": {"from": "PlateID", "to": "Plate"}},
               {"type": "Rounding", "data": {"column": "NPX", "decimals": 1}},
               {"type": "Sort", "data": {"columns": ["Plate", "SampleID"]}}],
             "exportedColumns": ["SampleID", "Plate", "Assay", "UniProt", "NPX", "AssayQC", "SampleQC"]}
            """);
        var output = Path.Combine(_dir, "out.parquet");
        string[] args = ["transform", "-i", files.ProjectExtendedNpx, "-o", output, "-c", config,
            "--database-mode", "File", "--memory-limit", "512"];

        // The same arguments run three times: the first writes the file, the second must fail
        // because the output exists, the third passes with --overwrite. The file read below comes
        // from the third run.
        PostProcessingFixture.Ok(CliRunner.Run(args));
        var again = CliRunner.Run(args);
        var overwritten = CliRunner.Run([.. args, "--overwrite"]);

        var (columns, rows) = PostProcessingFixture.ReadParquet(output);
        Assert.Equal(["SampleID", "Plate", "Assay", "UniProt", "NPX", "AssayQC", "SampleQC"], columns);
        Assert.NotEmpty(rows);
        // Index 2 is Assay in the exported order; after the filter no assay name may contain
        // Control.
        Assert.DoesNotContain(rows, r => ((string)r[2]!).Contains("Control"));
        // Index 1 is Plate and index 0 SampleID; sorting a copy ordinally by both must give back
        // the same rows in the same order.
        Assert.Equal(rows.OrderBy(r => (string)r[1]!, StringComparer.Ordinal).ThenBy(r => (string)r[0]!, StringComparer.Ordinal), rows);
        var plain = Write("plain.json", """{"version": 1, "fileType": "Parquet"}""");
        // The transformed parquet must itself be accepted as transform input under a config with
        // no operations.
        PostProcessingFixture.Ok(CliRunner.Run("transform", "-i", output, "-o", Path.Combine(_dir, "again.parquet"), "-c", plain));
        Assert.Equal(1, again.ExitCode);
        Assert.Contains("already exists", again.Error);
        Assert.Equal(0, overwritten.ExitCode);
    }

    [Fact]
    public void Transform_MissingColumn_EndsInItsMessage_AndUnsafeModeSkipsRequiredColumns()
    {
        // Sorting on a column the input lacks makes the run fail and leave no output file.
        var badConfig = Write("bad.json", """{"version": 1, "operations": [{"type": "Sort", "data": {"columns": ["NoSuchColumn"]}}]}""");
        // Unpivoting NPX turns it into ValueType and Value, so unpivoted.csv lacks the NPX column
        // a later plain transform requires.
        var unpivot = Write("unpivot.json", """{"version": 1, "fileType": "Delimited", "operations": [{"type": "Unpivot", "data": {"columns": ["NPX"]}}]}""");
        var plain = Write("plain.json", """{"version": 1, "fileType": "Delimited"}""");
        var unpivoted = Path.Combine(_dir, "unpivoted.csv");
        PostProcessingFixture.Ok(CliRunner.Run("transform", "-i", files.RunsNpx, "-o", unpivoted, "-c", unpivot));
        // exportedColumns may name ValueType and Value, which exist only after the unpivot.
        var listed = Write("listed.json", """{"version": 1, "fileType": "Delimited", "operations": [{"type": "Unpivot", "data": {"columns": ["NPX"]}}], "exportedColumns": ["SampleID", "Assay", "UniProt", "AssayQC", "SampleQC", "ValueType", "Value"]}""");
        PostProcessingFixture.Ok(CliRunner.Run("transform", "-i", files.RunsNpx, "-o", Path.Combine(_dir, "listed.csv"), "-c", listed));

        var badConfigRun = CliRunner.Run("transform", "-i", files.RunsNpx, "-o", Path.Combine(_dir, "bad.csv"), "-c", badConfig);
        // The same unpivoted input fails without --unsafe-mode and passes with it, its header
        // ending in the unpivot columns.
        var safe = CliRunner.Run("transform", "-i", unpivoted, "-o", Path.Combine(_dir, "safe.csv"), "-c", plain);
        var unsafeRun = CliRunner.Run("transform", "-i", unpivoted, "-o", Path.Combine(_dir, "unsafe.csv"), "-c", plain, "--unsafe-mode");

        Assert.Equal(1, badConfigRun.ExitCode);
        Assert.Contains("Expected column NoSuchColumn was not found in column set", badConfigRun.Error);
        Assert.False(File.Exists(Path.Combine(_dir, "bad.csv")));
        Assert.Equal(1, safe.ExitCode);
        Assert.Contains("Essential column NPX was not found in input column set", safe.Error);
        Assert.Equal(0, unsafeRun.ExitCode);
        Assert.EndsWith(";ValueType;Value", File.ReadLines(Path.Combine(_dir, "unsafe.csv")).First());
    }

    [Fact]
    public void Pav_OnExtendedNpx_AddsThePavColumns_AndNeedsItsInputColumns()
    {
        // Both pav runs share this folder; the second one is expected to fail.
        var output = Path.Combine(_dir, "pav");
        Directory.CreateDirectory(output);
        var noLorlemexId = Path.Combine(_dir, "no-id.csv");
        // A delimited copy of the NPX export with its ID column dropped, used to show pav refusing
        // input without that column.
        PostProcessingFixture.Ok(CliRunner.Run("transform", "-i", files.RunsNpx, "-o", noLorlemexId, "-c",
            Write("drop.json", """{"version": 1, "fileType": "Delimited", "operations": [{"type": "DropColumn", "data": {"column": "LorlemexID"}}]}""")));

        var result = CliRunner.Run("pav", "-i", files.RunsExtendedNpx, "-o", output, "--memory-limit", "1024");
        var missing = CliRunner.Run("pav", "-i", noLorlemexId, "-o", output);

        PostProcessingFixture.Ok(result);
        // pav names its result after the input file with _PAV.parquet added, places it in the
        // output folder and prints that path.
        var pav = Path.Combine(output, Path.GetFileNameWithoutExtension(files.RunsExtendedNpx) + "_PAV.parquet");
        Assert.Contains(pav, result.Output);
        var (inputColumns, inputRows) = PostProcessingFixture.ReadParquet(files.RunsExtendedNpx);
        var (columns, rows) = PostProcessingFixture.ReadParquet(pav);
        // pav keeps every input column and row and appends five columns in this order.
        Assert.Equal([.. inputColumns, "TimeToCentrifugation", "RelativeTimeToCentrifugation",
            "RelativePreparationTemperature", "RelativePAVScore", "PAVScore"], columns);
        Assert.Equal(inputRows.Count, rows.Count);
        int sampleType = columns.IndexOf("SampleType"), score = columns.IndexOf("PAVScore");
        // ToString lets the score be compared whatever numeric type the file holds. At least one
        // SAMPLE row must score 1, 2 or 3, and every other sample type must score 0.
        Assert.Contains(rows, r => (string)r[sampleType]! == "SAMPLE" && r[score]!.ToString() is "1" or "2" or "3");
        Assert.All(rows.Where(r => (string)r[sampleType]! != "SAMPLE"), r => Assert.Equal("0", r[score]!.ToString()));
        Assert.Equal(1, missing.ExitCode);
        Assert.Contains("Expected column \"LorlemexID\" not found", missing.Error);
    }

    [Fact]
    public void VerifyAssayQc_OnNpxAndExtendedNpxFromRunsAndProjectExport_FindsNoDifferences()
    {
        // All four exports (from runs and from project export, in both NPX and Extended NPX) must
        // pass the check against the archive.
        foreach (var file in new[] { files.RunsNpx, files.RunsExtendedNpx, files.ProjectNpx, files.ProjectExtendedNpx })
        {
            var result = CliRunner.Run("verify", "assay-qc", "-i", file, "-p", files.Archive);

            Assert.True(result.ExitCode == 0, result.Error);
            Assert.Contains("AssayQC results have been checked and no errors were found.", result.Output);
        }
        // A parquet copy of the NPX export without Count, a column the check needs.
        var noCount = Path.Combine(_dir, "no-count.parquet");
        PostProcessingFixture.Ok(CliRunner.Run("transform", "-i", files.RunsNpx, "-o", noCount, "-c",
            Write("drop.json", """{"version": 1, "fileType": "Parquet", "operations": [{"type": "DropColumn", "data": {"column": "Count"}}]}""")));

        var missing = CliRunner.Run("verify", "assay-qc", "-i", noCount, "-p", files.Archive);
        // The same export path with a .csv extension gets the parquet message; only the message is
        // checked.
        var csv = CliRunner.Run("verify", "assay-qc", "-i", Path.ChangeExtension(files.RunsNpx, ".csv"), "-p", files.Archive);

        Assert.Equal(1, missing.ExitCode);
        Assert.Contains("Input file does not contain column \"Count\"", missing.Error);
        Assert.Contains("Input must be a valid parquet file", csv.Error);
    }

    [Fact]
    public void Benchmark_ListsItsBenchmarks_AndSavesLoadsAndExportsTheLargeProject()
    {
        // list prints the benchmark names one per line; blank entries and surrounding whitespace
        // are dropped before comparing.
        var list = CliRunner.Run("benchmark", "list");
        Assert.Equal(["SaveLargeProject", "LoadLargeProject", "ExportFiles"],
            list.Output.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));

        // The benchmarks work in ./Benchmark beside the program, where CliRunner starts it.
        var dll = typeof(Lorlemex.NpxMap.Cli.Program).Assembly.Location;
        var bin = Path.GetDirectoryName(dll)!;
        var folder = Path.Combine(bin, "Benchmark");
        // Explore 3072 lots of 4 blocks x 12 assays: more data points than a csv file takes by default.
        var archive = GeneratorTests.PanelArchive(_dir);
        // The export benchmark writes these two files into the program's folder.
        string[] exports = [Path.Combine(bin, "csv_export.csv"), Path.Combine(bin, "parquet_export.parquet")];
        // Cleanup sits in finally so a failed assertion still removes the Benchmark folder and the
        // exported files from the program's folder, which later runs share.
        try
        {
            // The three benchmarks run one after another, each as its own program run with the
            // generated archive.
            var save = CliRunner.RunProgram(dll, archive, "benchmark", "run", "SaveLargeProject");
            var load = CliRunner.RunProgram(dll, archive, "benchmark", "run", "LoadLargeProject");
            var export = CliRunner.RunProgram(dll, archive, "benchmark", "run", "ExportFiles");

            Assert.True(save.ExitCode == 0, save.Error);
            Assert.Contains("Running benchmark SaveLargeProject", save.Output);
            // SaveLargeProject must leave exactly 512 files in its data folder.
            Assert.Equal(512, Directory.GetFiles(Path.Combine(folder, "SaveLargeProject", "data")).Length);
            Assert.True(load.ExitCode == 0, load.Error);
            Assert.True(export.ExitCode == 0, export.Error);
            Assert.All(exports, file => Assert.True(File.Exists(file), file));
        }
        finally
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            foreach (var file in exports) File.Delete(file);
        }
    }
}
