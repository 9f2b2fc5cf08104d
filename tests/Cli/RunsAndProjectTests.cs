/*
 * Builds one shared set of inputs through the command-line program itself: a fake panel data
 * archive, two plate layouts, a generated run and a runs definition over them. The runs, batch and
 * generate commands are then tested against these inputs. The fixture is created once for the
 * collection and its directory is deleted at the end, so tests read its files or add new ones
 * through Write. Run hands every call the generated archive once it exists, Ok and Fails check
 * exit codes and messages, and Column reads one parquet column for assertions. Each test class
 * writes its outputs into its own temporary directory.
 */
using System.Text.Json;

namespace Lorlemex.NpxMap.Tests.Cli;

/// <summary>
/// Input made once through the program, as a user makes it: a fake panel data archive, two plate
/// layouts (index plates A and B), an Explore HT run of two blocks and a runs.json over them.
/// </summary>
public sealed class RunsAndProjectFixture : IDisposable
{
    public string Dir { get; } = Directory.CreateTempSubdirectory("npx-runs-").FullName;
    public string Archive { get; }
    public string PlateA { get; }
    public string PlateB { get; }
    public string RunFolder { get; }
    /// <summary>The run's id in its run_metadata.json.</summary>
    public string RunId { get; }
    public string RunsJson { get; }

    public RunsAndProjectFixture()
    {
        // The archive is generated first because Run passes it to the program only once the file
        // exists; every later call in the constructor and in the tests then receives it.
        Archive = Path.Combine(Dir, "panel.dat");
        Ok(Run("generate", "fake-panel-data-archive", "-o", Archive,
            "-n", "21", "22", "23", "24", "25", "26", "27", "28", "-v", "1.0.0", "-m", "1.0.0"));
        // generate plate-layout prints the layout to standard output, and Write saves that output
        // as a CSV in the fixture directory; the second layout is asked for with index plate B.
        PlateA = Write("plateA.csv", Ok(Run("generate", "plate-layout", "-s", "1")));
        PlateB = Write("plateB.csv", Ok(Run("generate", "plate-layout", "-s", "2", "--index-plate", "B")));
        // The run is generated from both layouts and two data analysis refs, which gives the four
        // run units and two plates that the project and runs tests count on.
        Ok(Run("generate", "explore-ht", "-o", Path.Combine(Dir, "counts"), "-s", "1", "-a", PlateA, "-b", PlateB,
            "-d", "D10000X", "D20000X"));
        // Single requires exactly one run_metadata.json anywhere under counts. Its folder becomes
        // the run folder that add-run takes and that runs.json points to.
        RunFolder = Path.GetDirectoryName(Directory.GetFiles(Path.Combine(Dir, "counts"), "run_metadata.json",
            SearchOption.AllDirectories).Single())!;
        // The id is read back so tests can check the RunID column of exports against it.
        using (var metadata = JsonDocument.Parse(File.ReadAllText(Path.Combine(RunFolder, "run_metadata.json"))))
        {
            RunId = metadata.RootElement.GetProperty("id").GetString()!;
        }
        RunsJson = Write("runs.json", RunsDefinition());
    }

    /// <summary>The runs.json (and project.json) of README, over the generated run; extra fields go at its top.</summary>
    public string RunsDefinition(string extra = "", string plateB = "plateB")
    {
        // The query crosses plates A and B with blocks 1 and 2 into four run unit entries, from
        // plateA with Block_1 to plateB with Block_2. All use library number 1 and included true.
        var runUnits = string.Join(",", from plate in new[] { "A", "B" }
            from block in new[] { 1, 2 }
            select $$"""{"plateLayout": "plate{{plate}}", "libraryNumber": 1, "indexPlate": "{{plate}}", "panel": "Block_{{block}}", "included": true}""");
        // In this raw string, interpolation uses double braces and single braces are JSON. extra
        // is spliced in right after the opening brace and so must end with a comma. The run folder
        // path goes through JsonSerializer so characters such as backslashes are escaped. plateB
        // changes only the id given to the second layout, while the run units still name plateB.
        return $$"""
            {{{extra}} "projectName": "RunsTest", "productType": "ExploreHT", "normalization": "Intensity",
             "sampleMatrix": "Blood plasma", "selectedDataAnalysisRefIds": ["D10000X", "D20000X"],
             "plateLayouts": [{"path": "plateA.csv", "plateId": "plateA"}, {"path": "plateB.csv", "plateId": "{{plateB}}"}],
             "runs": [{"path": {{JsonSerializer.Serialize(RunFolder)}}, "runUnits": [{{runUnits}}]}]}
            """;
    }

    /// <summary>
    /// Overwrites any file of the same name in the fixture directory, which every test in the
    /// collection shares, and returns the full path.
    /// </summary>
    public string Write(string name, string text)
    {
        var path = Path.Combine(Dir, name);
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>npx-map-cli with NPX_MAP_PANEL_DATA_ARCHIVE set to the generated archive.</summary>
    public CliRunner.Result Run(params string[] args) =>
        CliRunner.RunProgram(typeof(Lorlemex.NpxMap.Cli.Program).Assembly.Location,
            File.Exists(Archive) ? Archive : null, args);

    public static string Ok(CliRunner.Result result)
    {
        // On failure, the assertion message shows standard error followed by standard output.
        Assert.True(result.ExitCode == 0, result.Error + result.Output);
        return result.Output;
    }

    /// <summary>The command fails and tells why.</summary>
    public static void Fails(CliRunner.Result result, string message)
    {
        Assert.NotEqual(0, result.ExitCode);
        // The message may appear on either stream, so both are searched together.
        Assert.Contains(message, result.Error + result.Output);
    }

    /// <summary>The values of one column of a parquet file.</summary>
    public static List<object?> Column(string parquet, string column)
    {
        // Fails with a message naming the column and file when the column is missing, instead of
        // indexing with -1.
        var (columns, rows) = PostProcessingFixture.ReadParquet(parquet);
        var index = columns.IndexOf(column);
        Assert.True(index >= 0, $"{column} not in {Path.GetFileName(parquet)}");
        // Values come back in row order, one per row.
        return rows.Select(row => row[index]).ToList();
    }

    public void Dispose() => Directory.Delete(Dir, true);
}

/// <summary>The runs and project tests share one generated input.</summary>
[CollectionDefinition("runs and project")]
public class RunsAndProjectCollection : ICollectionFixture<RunsAndProjectFixture>;

/// <summary>
/// Runs, batch, generate batch and generate project run through the program on
/// generated input.
/// </summary>
[Collection("runs and project")]
public class RunsAndProjectTests(RunsAndProjectFixture input) : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("npx-runs-test-").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>
    /// CreateDirectory returns the existing directory when there is one, so calling Folder twice
    /// with the same name reuses it.
    /// </summary>
    private string Folder(string name) => Directory.CreateDirectory(Path.Combine(_dir, name)).FullName;

    [Fact]
    public void Runs_WritesEachExportTypeWithNpxAndQc()
    {
        // Each export type goes to its own folder, so Assert.Single holds. The file name must
        // start with the type's prefix, every SampleQC must be PASS, and no NPX value, each cast
        // to double, may be NaN.
        foreach (var (type, name) in new[] { ("NPX", "NPX_"), ("ExtendedNPX", "Extended_NPX_"), ("CLIDataExport", "CLI_Data_Export_") })
        {
            var output = Folder(type);
            RunsAndProjectFixture.Ok(input.Run("runs", "-i", input.RunsJson, "-o", output, "-t", type));
            var file = Assert.Single(Directory.GetFiles(output));
            Assert.StartsWith(name, Path.GetFileName(file));
            Assert.All(RunsAndProjectFixture.Column(file, "SampleQC"), qc => Assert.Equal("PASS", qc));
            Assert.All(RunsAndProjectFixture.Column(file, "InstrumentType"), type => Assert.Equal("Illumina NovaSeq 6000", type));
            Assert.DoesNotContain(RunsAndProjectFixture.Column(file, "NPX"), npx => double.IsNaN((double)npx!));
        }
        var cliDataExport = Directory.GetFiles(Path.Combine(_dir, "CLIDataExport")).Single();
        // At least one InterCV in the CLI data export is a number, in contrast with the all-NaN
        // result of the skip-aggregation run below.
        Assert.Contains(RunsAndProjectFixture.Column(cliDataExport, "InterCV"), cv => !double.IsNaN((double)cv!));
        Assert.All(RunsAndProjectFixture.Column(cliDataExport, "RunID"), id => Assert.Equal(input.RunId, id));

        // Only the last run unit has its included field directly before the closing bracket of the
        // runUnits array, so one of the four is excluded and the Included column holds both false
        // and true.
        var excluded = input.Write("excluded.json", input.RunsDefinition().Replace("\"included\": true}]", "\"included\": false}]"));
        var notIncluded = Folder("notIncluded");
        RunsAndProjectFixture.Ok(input.Run("runs", "-i", excluded, "-o", notIncluded, "-t", "CLIDataExport"));
        Assert.Equal([false, true], RunsAndProjectFixture.Column(Directory.GetFiles(notIncluded).Single(), "Included")
            .Select(included => (bool)included!).Distinct().Order());
        // Removing every included field and adding a second plateA Block_1 entry at the front
        // lists that unit twice. The Included column must still hold both false and true.
        var twice = input.Write("twice.json", input.RunsDefinition().Replace(", \"included\": true", "").Replace("\"runUnits\": [",
            "\"runUnits\": [{\"plateLayout\": \"plateA\", \"libraryNumber\": 1, \"indexPlate\": \"A\", \"panel\": \"Block_1\"}, "));
        var onlyFirst = Folder("onlyFirst");
        RunsAndProjectFixture.Ok(input.Run("runs", "-i", twice, "-o", onlyFirst, "-t", "CLIDataExport"));
        Assert.Equal([false, true], RunsAndProjectFixture.Column(Directory.GetFiles(onlyFirst).Single(), "Included")
            .Select(included => (bool)included!).Distinct().Order());

        var skipped = Folder("skip");
        // No type is given, so a single file is written; with --skip-aggregation every InterCV in
        // it is NaN.
        RunsAndProjectFixture.Ok(input.Run("runs", "-i", input.RunsJson, "-o", skipped, "--skip-aggregation"));
        Assert.All(RunsAndProjectFixture.Column(Directory.GetFiles(skipped).Single(), "InterCV"),
            cv => Assert.True(double.IsNaN((double)cv!)));

        // Renaming the second layout's id to plateX leaves the run units pointing at plateB, so
        // runs refuses them with a message that names plateB.
        var wrong = input.Write("wrong-plate.json", input.RunsDefinition(plateB: "plateX"));
        RunsAndProjectFixture.Fails(input.Run("runs", "-i", wrong, "-o", Folder("wrong")), "Plate layout plateB does not exist in project");
    }

    [Fact]
    public void GenerateBatch_ThenBatch_WritesAllFilesAndCvSummary()
    {
        var generated = Path.Combine(_dir, "generated");
        RunsAndProjectFixture.Ok(input.Run("generate", "batch", "-o", generated, "-p", input.PlateA, input.PlateB,
            "-d", "D10000X", "D20000X", "-s", "3", "-n", "-c"));
        var batch = Path.Combine(generated, "testdefinition.csv");
        // The definition written by generate batch has five lines in total, and the mixed case
        // below edits only the last one.
        Assert.Equal(5, File.ReadAllLines(batch).Length);

        var output = Folder("batch");
        RunsAndProjectFixture.Ok(input.Run("batch", "-i", batch, "-o", output, "--all", "--cv-summary"));
        var files = Directory.GetFiles(output).Select(Path.GetFileName).Order(StringComparer.Ordinal).ToList();
        // Timestamped exports are compared up to and including their last underscore, so NPX_
        // followed by a stamp becomes NPX_. The two files named after the definition are compared
        // whole. In ordinal order, uppercase names sort before testdefinition.
        Assert.Equal(["CLI_Data_Export_", "Extended_NPX_", "NPX_", "testdefinition.parquet", "testdefinition_CV_SUMMARY.csv"],
            files.Select(f => f!.StartsWith("testdefinition") ? f : f![..(f.LastIndexOf('_') + 1)]));
        var summary = File.ReadAllLines(Path.Combine(output, "testdefinition_CV_SUMMARY.csv"));
        // The CV summary is semicolon-separated and must include a row for ref D20000X, block 2.
        Assert.StartsWith("DataAnalysisRefID;Block;IntraCVMeanBlock;InterCVMeanBlock", summary[0]);
        Assert.Contains(summary, line => line.StartsWith("D20000X;2;"));
        var npx = Directory.GetFiles(output, "NPX_*").Single();
        Assert.All(RunsAndProjectFixture.Column(npx, "SampleQC"), qc => Assert.Equal("PASS", qc));
        // Unlike the runs export, every RunID in this batch CLI data export is null.
        Assert.All(RunsAndProjectFixture.Column(Directory.GetFiles(output, "CLI_Data_Export_*").Single(), "RunID"), Assert.Null);

        var wrong = Path.Combine(generated, "wrong.csv");
        // Every row's normalization field becomes Foo, and the error names that value.
        File.WriteAllText(wrong, File.ReadAllText(batch).Replace(";Intensity;", ";Foo;"));
        RunsAndProjectFixture.Fails(input.Run("batch", "-i", wrong, "-o", Folder("wrong")), "Unexpected normalization type Foo");
        var mixed = Path.Combine(generated, "mixed.csv");
        var rows = File.ReadAllLines(batch);
        // rows[..^1] keeps every line except the last, and only the last line's normalization
        // changes, so the batch mixes two normalization types.
        File.WriteAllLines(mixed, [.. rows[..^1], rows[^1].Replace(";Intensity;", ";Plate control;")]);
        RunsAndProjectFixture.Fails(input.Run("batch", "-i", mixed, "-o", Folder("mixed")),
            "Only one normalization type can be specified per batch calculation");
        // Without -p no plate layouts are passed, and generate batch refuses.
        RunsAndProjectFixture.Fails(input.Run("generate", "batch", "-o", Folder("none"), "-d", "D10000X"),
            "No plate layouts were provided");
    }

    [Fact]
    public void GenerateProject_AndDefinition_LoadAndRunAgain()
    {
        var output = Path.Combine(_dir, "generated");
        RunsAndProjectFixture.Ok(input.Run("generate", "project", "-o", output, "-r", "2", "-n", "GenProj",
            "-d", "D10000X", "D20000X", "-s", "5"));
        using (var project = JsonDocument.Parse(RunsAndProjectFixture.Ok(
                   input.Run("project", "inspect", "-i", Path.Combine(output, "GenProj")))))
        {
            // The generated project, read back by project inspect, must hold four run units.
            Assert.Equal(4, project.RootElement.GetProperty("RunUnits").GetArrayLength());
        }

        var definitionFolder = Path.Combine(_dir, "definition");
        RunsAndProjectFixture.Ok(input.Run("generate", "project", "-o", definitionFolder, "-r", "2", "-n", "GenDef",
            "-d", "D10000X", "D20000X", "-s", "5", "--generate-definition"));
        var definition = Path.Combine(definitionFolder, "GenDef.json");
        // --generate-definition writes GenDef.json with PlateControl normalization, and both
        // project create and runs accept that file.
        Assert.Contains("\"normalization\": \"PlateControl\"", File.ReadAllText(definition));
        RunsAndProjectFixture.Ok(input.Run("project", "create", "-i", definition, "-o", Path.Combine(_dir, "fromDefinition")));
        var runs = Folder("runs");
        RunsAndProjectFixture.Ok(input.Run("runs", "-i", definition, "-o", runs, "-t", "NPX"));
        // The NPX export from the definition spans exactly two plate ids.
        Assert.Equal(2, RunsAndProjectFixture.Column(Directory.GetFiles(runs).Single(), "PlateID").Distinct().Count());

        // Explore 3072 lots give an Explore 3072 project, and a definition that runs reads
        var archive = GeneratorTests.PanelArchive(Folder("panel"));
        // Same as the fixture's Run, except that it hands the program the archive from
        // GeneratorTests instead of the fixture's archive.
        CliRunner.Result Run3072(params string[] args) => CliRunner.RunProgram(typeof(Lorlemex.NpxMap.Cli.Program).Assembly.Location, archive, args);
        RunsAndProjectFixture.Ok(Run3072("generate", "project", "-o", Path.Combine(_dir, "explore3072"), "-r", "1", "-n", "Gen3072",
            "-d", "Cardiometabolic1", "Inflammation1", "-s", "5"));
        Assert.Contains("\"ProductType\":\"Explore3072\"", RunsAndProjectFixture.Ok(Run3072("project", "inspect", "-i", Path.Combine(_dir, "explore3072", "Gen3072"))));
        RunsAndProjectFixture.Ok(Run3072("generate", "project", "-o", Path.Combine(_dir, "definition3072"), "-r", "1", "-n", "Def3072",
            "-d", "Cardiometabolic1", "Inflammation1", "-s", "5", "--generate-definition"));
        RunsAndProjectFixture.Ok(Run3072("runs", "-i", Path.Combine(_dir, "definition3072", "Def3072.json"), "-o", Folder("runs3072")));

        // Mixing D10000X with infX in one project is refused as refs from more than one product.
        RunsAndProjectFixture.Fails(input.Run("generate", "project", "-o", Path.Combine(_dir, "mixed"), "-r", "1",
            "-n", "Mixed", "-d", "D10000X", "infX"), "Found DarIDs from multiple products");
    }
}
