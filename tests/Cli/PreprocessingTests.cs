/*
 * Runs the preprocessing generators and the commands that turn their output into counts folders,
 * each as a separate program run through CliRunner, and checks the run_metadata.json of the
 * result. Fastq input is described by a fastq.json that FastqInput writes over freshly generated
 * reads; the stdin case starts dotnet itself to pipe decompressed reads in. The ultima tests
 * generate a run, convert it, then run generate ultima -v on the counts folder as the check. Each
 * test instance has its own scratch folder, removed on Dispose.
 */
using System.Diagnostics;
using System.IO.Compression;
using System.Text.Json;

namespace Lorlemex.NpxMap.Tests.Cli;

/// <summary>
/// The preprocessing generators (generate preprocessing, generate fastq, generate
/// ultima) and the commands that turn their output into counts folders (fastq, ultima standard,
/// ultima merge).
/// </summary>
public class PreprocessingTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("npx-pre-").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    private string PathOf(string name) => Path.Combine(_dir, name);

    /// <summary>
    /// Path of the program assembly, started directly with dotnet when stdin must be piped.
    /// </summary>
    private static string Dll => typeof(Lorlemex.NpxMap.Cli.Program).Assembly.Location;

    private static string Ok(CliRunner.Result result)
    {
        Assert.True(result.ExitCode == 0, result.Error + result.Output);
        return result.Output;
    }

    /// <summary>
    /// Unlike the fixtures' Run, no archive path is given to CliRunner here.
    /// </summary>
    private static CliRunner.Result Run(params string[] args) => CliRunner.Run(args);

    /// <summary>The run_metadata.json of the one counts folder under folder.</summary>
    private static JsonElement RunMetadata(string folder)
    {
        // Single fails the test unless exactly one run_metadata.json lies anywhere under the
        // folder.
        var file = Directory.GetFiles(folder, "run_metadata.json", SearchOption.AllDirectories).Single();
        return JsonDocument.Parse(File.ReadAllText(file)).RootElement;
    }

    /// <summary>
    /// In each case the expected file count equals panels times plates, e.g. ExploreHT with blocks
    /// 1 and 2 on plates A and B gives 2 × 2 = 4.
    /// </summary>
    [Theory]
    [InlineData("ExploreHT", "1 2", "A B", 4)]
    [InlineData("Explore3072", "1", "1 2", 2)]
    [InlineData("Reveal", "1", "Reveal", 1)]
    public void GeneratePreprocessing_WritesCountsFromTheShippedRunData(string product, string panels, string plates, int files)
    {
        var output = PathOf("run");

        // Space-separated panel and plate lists are split and spread as separate arguments.
        Ok(Run(["generate", "preprocessing", "-p", product, "--block-or-panels", .. panels.Split(' '),
            "--plates", .. plates.Split(' '), "--libraries", "1", "-o", output, "-s", "1"]));

        Assert.Equal(files, Directory.GetFiles(output, "counts_*.csv").Length);
        // The metadata lists one run unit per counts file.
        Assert.Equal(files, RunMetadata(output).GetProperty("runUnits").GetArrayLength());
    }

    [Fact]
    public void GenerateFastq_WritesGzippedReads()
    {
        var fastq = PathOf("reads.fastq.gz");

        Ok(Run("generate", "fastq", "-o", fastq, "-p", "Reveal", "-a", "1", "-i", "1", "-m", "RunUnitCycles66", "-s", "Small"));

        // A FASTQ record is header, sequence, '+', quality; the header is skipped, the sequence
        // must be bases only and the separator a lone '+'.
        using var reader = new StreamReader(new GZipStream(File.OpenRead(fastq), CompressionMode.Decompress));
        reader.ReadLine();
        Assert.Matches("^[ACGT]+$", reader.ReadLine());
        Assert.Equal("+", reader.ReadLine());
    }

    /// <summary>Reads made by generate fastq (Reveal, small) and the fastq.json over them.</summary>
    private string FastqInput(string inputType, string mode = "RunUnitDarkCycles24", string instrument = "NovaSeq6000")
    {
        // The folder name is fixed, so each test calls this at most once.
        var folder = Directory.CreateDirectory(PathOf("fastq")).FullName;
        var fastq = Path.Combine(folder, "reads.fastq.gz");
        Ok(Run("generate", "fastq", "-o", fastq, "-p", "Reveal", "-a", "1", "-i", "1", "-m", mode, "-s", "Small"));
        var json = PathOf("fastq.json");
        var definition = new Dictionary<string, object>
        {
            ["inputType"] = inputType,
            ["productType"] = "Reveal",
            ["instrumentType"] = instrument,
            ["uniqueRunIdentifier"] = "Generated" + inputType,
        };
        // FastqFiles lists the reads file, FastqFolder names its folder, and Stdin sets neither,
        // leaving the reads to come from standard input.
        if (inputType == "FastqFiles") definition["fastqFiles"] = new[] { fastq };
        if (inputType == "FastqFolder") definition["fastqFolder"] = folder;
        File.WriteAllText(json, JsonSerializer.Serialize(definition));
        return json;
    }

    private void AssertRevealCountsFolder(string output)
    {
        var metadata = RunMetadata(output);
        var runUnit = metadata.GetProperty("runUnits").EnumerateArray().Single();
        Assert.Equal("Reveal", runUnit.GetProperty("detectedAssayLibrary").GetString());
        // More than half the reads must match: with 1000 reads, matchedCounts must be at least
        // 501.
        Assert.True(runUnit.GetProperty("matchedCounts").GetInt64() * 2 > metadata.GetProperty("reads").GetInt64());
    }

    /// <summary>
    /// The third case swaps the default dark-cycle mode on NovaSeq6000 for homopolymer-error mode
    /// on UG100.
    /// </summary>
    [Theory]
    [InlineData("FastqFiles")]
    [InlineData("FastqFolder")]
    [InlineData("FastqFiles", "RunUnitHomopolymerError66", "UG100")]
    public void Fastq_FromFiles_WritesACountsFolder(string inputType, string mode = "RunUnitDarkCycles24", string instrument = "NovaSeq6000")
    {
        var output = PathOf("counts");

        Ok(Run("fastq", "-i", FastqInput(inputType, mode, instrument), "-o", output));

        AssertRevealCountsFolder(output);
    }

    [Fact]
    public void Fastq_FromStdin_WritesACountsFolder()
    {
        var json = FastqInput("Stdin");
        var output = PathOf("counts");
        // ArgumentList passes each item as its own argument, so paths need no quoting.
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardError = true };
        foreach (var arg in new[] { Dll, "fastq", "-i", json, "-o", output })
        {
            start.ArgumentList.Add(arg);
        }

        using (var process = Process.Start(start)!)
        {
            // Standard error is drained in the background before stdin is written, so a full error
            // pipe cannot stall the program while the test is still writing.
            var error = process.StandardError.ReadToEndAsync();
            // The reads are decompressed here, so the program receives plain FASTQ on stdin.
            using (var reads = new GZipStream(File.OpenRead(PathOf("fastq/reads.fastq.gz")), CompressionMode.Decompress))
            {
                reads.CopyTo(process.StandardInput.BaseStream);
            }
            // Closing stdin ends the input; without it the program would keep waiting for more
            // reads.
            process.StandardInput.Close();
            process.WaitForExit();
            Assert.True(process.ExitCode == 0, error.Result);
        }

        AssertRevealCountsFolder(output);
    }

    [Fact]
    public void UltimaStandard_CountsPassGenerateUltimaValidate()
    {
        var runFolder = PathOf("ultima");
        var output = PathOf("counts");
        Ok(Run("generate", "ultima", "-o", runFolder));

        Ok(Run("ultima", "standard", "-i", runFolder, "-o", output));

        // -v validates the counts folder instead of generating one; the standard run must give 16
        // run units and a reads total of 0.
        Ok(Run("generate", "ultima", "-v", "-o", output));
        var metadata = RunMetadata(output);
        Assert.Equal(16, metadata.GetProperty("runUnits").GetArrayLength());
        Assert.Equal(0, metadata.GetProperty("reads").GetInt64());
    }

    [Fact]
    public void UltimaMerge_CountsPassGenerateUltimaValidate()
    {
        var runFolder = PathOf("ultima");
        var output = PathOf("counts");
        Ok(Run("generate", "ultima", "-m", "-o", runFolder));
        // With -m the generator writes several run folders; the first two by name are merged.
        var runs = Directory.GetDirectories(runFolder).Order().ToArray();

        Ok(Run("ultima", "merge", "-i", runs[0], runs[1], "-o", output));

        Ok(Run("generate", "ultima", "-m", "-v", "-o", output));
    }

    [Fact]
    public void WrongInput_EndsInTheCheckingMessage()
    {
        var json = PathOf("fastq.json");
        File.WriteAllText(json, """{"inputType":"FastqFiles","fastqFiles":["missing.fastq.gz"],"productType":"Reveal","instrumentType":"NovaSeq6000","uniqueRunIdentifier":"Missing"}""");

        // The missing file is reported with its name joined to the scratch folder where the json
        // lies.
        Assert.Contains($"FASTQ file {PathOf("missing.fastq.gz")} does not exist", Run("fastq", "-i", json, "-o", PathOf("counts")).Error);
        // A json path that does not exist gets the format message.
        Assert.Contains("Input json format is not correct", Run("fastq", "-i", PathOf("none.json")).Error);
        Assert.Contains("None is not a valid product type",
            Run("generate", "preprocessing", "-p", "None", "--block-or-panels", "1", "--plates", "A", "--libraries", "1", "-o", PathOf("run")).Error);
        Assert.Contains("No run_metadata.json found", Run("generate", "ultima", "-v", "-o", _dir).Error);
        var empty = Directory.CreateDirectory(PathOf("empty")).FullName;
        // Two empty folders hold no library info XML, so merge exits with 1.
        var merge = Run("ultima", "merge", "-i", empty, empty, "-o", PathOf("merged"));
        Assert.Equal(1, merge.ExitCode);
        Assert.Contains("No library info XML file was found", merge.Error);
    }
}
