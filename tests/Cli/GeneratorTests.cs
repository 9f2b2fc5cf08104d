/*
 * Runs the command-line program through CliRunner and checks what the generate commands write: a
 * fake panel data archive, plate layout CSV files, a panel archive built from small assay lists,
 * and counts folders that the runs command turns into one parquet file. Each test instance owns a
 * temporary directory that Dispose deletes. Helpers are used in order: make an archive and plate
 * layouts first, then run a generate command, then have RunsAccepts write runs.json and run the
 * runs command on the result.
 */
using System.IO.Compression;
using System.Text.Json;

namespace Lorlemex.NpxMap.Tests.Cli;

/// <summary>
/// The generate commands run from the program's start and make input that the other
/// commands read (panel data archives, plate layouts, counts folders that `runs` accepts).
/// </summary>
public class GeneratorTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a fresh directory and
    /// generated files never meet.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("npx-gen-").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    private string PathOf(string name) => Path.Combine(_dir, name);

    /// <summary>npx-map-cli with NPX_MAP_PANEL_DATA_ARCHIVE set to archive (or unset).</summary>
    private static CliRunner.Result Run(string? archive, params string[] args) =>
        CliRunner.RunProgram(typeof(Lorlemex.NpxMap.Cli.Program).Assembly.Location, archive, args);

    /// <summary>
    /// On a non-zero exit code, the test fails with the program's error and output text as the
    /// message. Otherwise standard output is returned so callers can save or parse it.
    /// </summary>
    private static string Ok(CliRunner.Result result)
    {
        Assert.True(result.ExitCode == 0, result.Error + result.Output);
        return result.Output;
    }

    private string FakeArchive()
    {
        var archive = PathOf("fake.dat");
        // Passes eight -n values, one per block, each set to 21;
        // WrongInput_EndsInTheCheckingMessage shows that a single value, or a value of 20, is
        // rejected.
        Ok(Run(null, "generate", "fake-panel-data-archive", "-o", archive,
            "-n", "21", "21", "21", "21", "21", "21", "21", "21", "-v", "1.0.0", "-m", "1.0.0"));
        return archive;
    }

    private string PlateLayout(string indexPlate, params string[] extra)
    {
        var path = PathOf($"plate_{indexPlate}.csv");
        // plate-layout prints the CSV to standard output, which is saved under the index plate's
        // name. A second call with the same index plate overwrites the file, which is harmless in
        // PlateLayout_WritesNinetySixWells because the first file's lines were already read.
        File.WriteAllText(path, Ok(Run(null, ["generate", "plate-layout", "--index-plate", indexPlate, "-s", "1", .. extra])));
        return path;
    }

    /// <summary>
    /// Small assay lists D7206.csv (Explore HT, blocks 1-8), D1141.csv (Explore 3072, 8 panels of
    /// blocks A-D) and D11758.csv (Reveal) in the columns PanelDataParser reads, and the archive
    /// `generate panel` makes of them, in dir.
    /// </summary>
    internal static string PanelArchive(string dir, int explore3072Assays = 12)
    {
        var input = Directory.CreateDirectory(Path.Combine(dir, "assaylists")).FullName;
        // The local functions share this counter, so object ids and barcodes stay unique across
        // all three files. Each block emits its assays plus 3 controls. D7206.csv therefore uses
        // ids 1 to 216 (8 × 27), D1141.csv uses 217 to 696 (32 × 15) and D11758.csv uses 697 to
        // 723.
        var oid = 0;
        IEnumerable<string> Rows(string panel, string block, string darId, int assays, Func<int, string> barcode)
        {
            for (var i = 0; i < assays; i++)
            {
                oid++;
                // in_cv is true only for the first 20 assays of a block; with 24 assays, four are
                // false. Assay rows leave both limits as NA.
                yield return $"OID{oid:D5};P{oid:D5};G{oid};Included;assay;{panel};{block};FB{barcode(oid)};RB{barcode(oid)};false;NA;NA;0.0;{darId};{i < 20}";
            }
            foreach (var (type, lower, upper) in new[] { ("inc_ctrl", -5.78, -3.78), ("ext_ctrl", -5.62, -3.62), ("amp_ctrl", -4.97, -2.97) })
            {
                oid++;
                yield return $"OID{oid:D5};C{oid:D5};Ctrl {type} {block};Included;{type};{panel};{block};FB{barcode(oid)};RB{barcode(oid)};false;{lower};{upper};0.0;{darId};false";
            }
        }
        void Write(string name, IEnumerable<string> rows) => File.WriteAllLines(Path.Combine(input, name),
            ["oid;uniprot;gene_name;category;assay_type;panel;block;fb;rb;bimodal_distribution;pc_lower_limit;pc_upper_limit;pc_lot_fct;data_analysis_ref_id;in_cv", .. rows]);

        Write("D7206.csv", Enumerable.Range(1, 8).SelectMany(b => Rows("Explore_HT", $"{b}", $"D{b}0001", 24, k => $"1{k:D5}")));
        Write("D1141.csv", new[] { "Cardiometabolic", "Inflammation", "Neurology", "Oncology", "Cardiometabolic_II", "Inflammation_II", "Neurology_II", "Oncology_II" }
            .SelectMany(p => new[] { "A", "B", "C", "D" }.SelectMany(b => Rows(p, b, $"{p.Replace("_", "")}1", explore3072Assays, k => $"{2000 + k}"))));
        Write("D11758.csv", Rows("Reveal", "Reveal", "R10001", 24, k => $"19{k:D4}"));

        var archive = Path.Combine(dir, "panel.dat");
        Ok(Run(null, "generate", "panel", "-i", input, "-o", archive, "--current-version", "1.0.0", "--minimum-version", "1.0.0"));
        return archive;
    }

    /// <summary>`runs` over one generated counts folder writes its parquet file.</summary>
    private void RunsAccepts(string archive, string product, string[] darIds, string countsFolder,
        params (string Plate, string IndexPlate, string Panel, int Library)[] runUnits)
    {
        // Single throws unless exactly one run_metadata.json exists under the counts folder; the
        // directory holding that file is used as the run path.
        var runFolder = Path.GetDirectoryName(Directory.GetFiles(countsFolder, "run_metadata.json", SearchOption.AllDirectories).Single())!;
        // The anonymous property names are serialized as written. Each runUnit names its plate
        // layout by the file name without extension, which matches the plateId given to that
        // layout.
        var definition = new
        {
            projectName = "Generated",
            productType = product,
            selectedDataAnalysisRefIds = darIds,
            plateLayouts = runUnits.Select(u => u.Plate).Distinct().Select(p => new { path = p, plateId = Path.GetFileNameWithoutExtension(p) }),
            runs = new[]
            {
                new
                {
                    path = runFolder,
                    runUnits = runUnits.Select(u => new { plateLayout = Path.GetFileNameWithoutExtension(u.Plate), libraryNumber = u.Library, indexPlate = u.IndexPlate, panel = u.Panel })
                }
            }
        };
        var runsJson = PathOf("runs.json");
        File.WriteAllText(runsJson, JsonSerializer.Serialize(definition));
        var output = PathOf("npx");
        // Clearing earlier output makes the single-parquet assertion count only this run's file.
        if (Directory.Exists(output)) Directory.Delete(output, true);

        Ok(Run(archive, "runs", "-i", runsJson, "-o", output));

        Assert.Single(Directory.GetFiles(output, "*.parquet"));
    }

    [Fact]
    public void FakePanelDataArchive_HoldsTheProductsPanelServiceLooksUp()
    {
        var archive = FakeArchive();

        using var zip = ZipFile.OpenRead(archive);
        // Entry names are sorted before the comparison, so the order of entries inside the archive
        // does not matter.
        Assert.Equal(["Explore3072.dat", "ExploreHT.dat", "Reveal.dat"], zip.Entries.Select(e => e.Name).Order());
    }

    [Theory]
    [InlineData("A", 1)]
    [InlineData("B", 97)]
    public void PlateLayout_WritesNinetySixWells(string indexPlate, int firstSample)
    {
        var lines = File.ReadAllLines(PlateLayout(indexPlate));
        var randomized = File.ReadAllLines(PlateLayout(indexPlate, "--randomize"));

        Assert.Equal("well_id;sample_id;sample_type;sample_matrix;project", lines[0]);
        // 97 lines are one header plus 96 wells.
        Assert.Equal(97, lines.Length);
        // Index plate A numbers its samples from 1 and B from 97, as the two InlineData cases
        // expect.
        Assert.StartsWith($"A1;Sample_{firstSample}_Qc1;", lines[1]);
        Assert.Equal(97, randomized.Length);
        // Randomizing must keep every well id exactly once: there are 96 distinct ids in column
        // one.
        Assert.Equal(96, randomized.Skip(1).Select(l => l.Split(';')[0]).Distinct().Count());
    }

    [Fact]
    public void Panel_FromAssayLists_HoldsAllThreeProducts()
    {
        var archive = PanelArchive(_dir);

        using var info = JsonDocument.Parse(Ok(Run(null, "info", "-p", archive)));
        var products = info.RootElement.GetProperty("panelData").GetProperty("products").EnumerateArray()
            .ToDictionary(p => p.GetProperty("product").GetString()!, p => p.GetProperty("panels").GetArrayLength());
        // Explore HT and Explore 3072 each come out with 8 panels, and Reveal with 1.
        Assert.Equal(new Dictionary<string, int> { ["ExploreHT"] = 8, ["Explore3072"] = 8, ["Reveal"] = 1 }, products);
    }

    [Fact]
    public void ExploreHT_WritesACountsFolderThatRunsAccepts()
    {
        var archive = FakeArchive();
        var plateA = PlateLayout("A");
        var plateB = PlateLayout("B");

        // Two DarIds over two plates give four run units, one for each plate and block pair, which
        // RunsAccepts lists below.
        Ok(Run(archive, "generate", "explore-ht", "-o", PathOf("run"), "-a", plateA, "-b", plateB, "-d", "D10000X", "D20000X", "-s", "1"));

        RunsAccepts(archive, "ExploreHT", ["D10000X", "D20000X"], PathOf("run"),
            (plateA, "A", "Block_1", 1), (plateA, "A", "Block_2", 1), (plateB, "B", "Block_1", 1), (plateB, "B", "Block_2", 1));
    }

    [Fact]
    public void Reveal_WritesACountsFolderThatRunsAccepts()
    {
        var archive = PanelArchive(_dir);
        var plate = PlateLayout("Reveal");

        Ok(Run(archive, "generate", "reveal", "-o", PathOf("run"), "-a", plate, "--panels", "Reveal", "-s", "1"));

        RunsAccepts(archive, "Reveal", ["R10001"], PathOf("run"), (plate, "A", "Reveal", 1));
    }

    [Fact]
    public void WrongInput_EndsInTheCheckingMessage()
    {
        // Nothing is written at this path, so the layout lookup fails.
        var missing = PathOf("missing.csv");

        Assert.Contains($"Plate layout file {missing} not found",
            Run(FakeArchive(), "generate", "explore-ht", "-o", PathOf("run"), "-a", missing, "--panels", "Block_1").Error);
        Assert.Contains("Unknown index plate Z", Run(null, "generate", "plate-layout", "--index-plate", "Z").Error);
        Assert.Contains("Command num-assays has to contain one number for each block (8)",
            Run(null, "generate", "fake-panel-data-archive", "-o", PathOf("x.dat"), "-n", "21").Error);
        // Eight values pass the count check, so the error now comes from the last value, 20, being
        // below the minimum.
        Assert.Contains("has to be at least 21",
            Run(null, "generate", "fake-panel-data-archive", "-o", PathOf("x.dat"), "-n", "21", "21", "21", "21", "21", "21", "21", "20").Error);
    }
}
