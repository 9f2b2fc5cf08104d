/*
 * Drives the project subcommands of the command-line program end to end against one shared
 * generated run, each test writing into its own temporary directory that is deleted on dispose.
 * Every call goes through the fixture's Run: Ok asserts a zero exit code and returns standard
 * output, and Fails asserts a non-zero exit and a message. Inspect parses the JSON printed by
 * project inspect, and Events pulls the reason strings from a project's event log. The first test
 * builds one project step by step and then locks it, so its calls must stay in this order, since
 * later steps read what earlier ones wrote.
 */
using System.Text.Json;
using UglyToad.PdfPig;

namespace Lorlemex.NpxMap.Tests.Cli;

/// <summary>
/// Every project command through the program, on the generated run of
/// <see cref="RunsAndProjectFixture"/>.
/// </summary>
[Collection("runs and project")]
public class ProjectCommandTests(RunsAndProjectFixture input) : IDisposable
{
    /// <summary>
    /// xUnit constructs the class once per test, so each test gets a fresh directory here while the
    /// collection fixture input is shared by all of them.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("npx-project-test-").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    private string Ok(params string[] args) => RunsAndProjectFixture.Ok(input.Run(args));

    private JsonElement Inspect(string project, params string[] args)
    {
        using var json = JsonDocument.Parse(Ok(["project", "inspect", "-i", project, .. args]));
        // Clone copies the element out of the document that the using disposes on return; without
        // it the returned element would point into released memory.
        return json.RootElement.Clone();
    }

    /// <summary>
    /// GetProperty throws KeyNotFoundException if the inspect output has no ProjectEvents array,
    /// and the null-forgiving operator takes every event's Reason to be a string.
    /// </summary>
    private static List<string> Events(JsonElement project) =>
        project.GetProperty("ProjectEvents").EnumerateArray().Select(e => e.GetProperty("Reason").GetString()!).ToList();

    [Fact]
    public void EmptyProject_AddLayoutsAndRun_InspectRecalculateExportFinalize()
    {
        var project = Path.Combine(_dir, "study");
        Ok("project", "create", "-o", project, "-n", "Study", "-t", "ExploreHT", "-d", "D10000X", "D20000X");
        Ok("project", "add-plate-layout", "-i", input.PlateA, "-o", project);
        Ok("project", "add-plate-layout", "-i", input.PlateB, "-o", project);
        // The failing call comes before the valid add-run, and the counts checked after it (two
        // layouts, four run units) show it left nothing behind in the project.
        RunsAndProjectFixture.Fails(input.Run("project", "add-run", "-i", input.RunFolder, "-o", project, "-a", "plateX", "-b", "plateB"),
            "Plate layout with id plateX was not found");
        Ok("project", "add-run", "-i", input.RunFolder, "-o", project, "-a", "plateA", "-b", "plateB");

        var inspected = Inspect(project);
        Assert.Equal(2, inspected.GetProperty("PlateLayouts").GetArrayLength());
        var runUnit = inspected.GetProperty("RunUnits").EnumerateArray().First().GetProperty("RunUnitId").GetString()!;
        // Four run units come from the fixture's run: two index plates, each with two blocks.
        Assert.Equal(4, inspected.GetProperty("RunUnits").GetArrayLength());
        // Passing a run unit id makes inspect return a per-unit view, which must carry a Blocks
        // property.
        Assert.True(Inspect(project, "--run-unit", runUnit).TryGetProperty("Blocks", out _));
        var got = Ok("project", "get", "-i", project, "--quality-control", "--run-log", "--analysis-report");
        Assert.Contains("\"blockQC\": \"PASS\"", got);
        Assert.Contains("\"projectInformation\"", got);
        // With -v, diagnose prints a report containing valid: true; the plain call after it only
        // has to exit with zero.
        Assert.Contains("\"valid\": true", Ok("project", "diagnose", "-i", project, "-v"));
        Ok("project", "diagnose", "-i", project);

        Ok("project", "recalculate", "-i", project, "-d", "D10000X");
        Ok("project", "recalculate", "-i", project, "--all");
        // The count covers both recalculate calls together: after the -d call and the --all call,
        // four events start with the Recalculated RunUnit prefix.
        Assert.Equal(4, Events(Inspect(project)).Count(e => e.StartsWith("Recalculated RunUnit")));
        RunsAndProjectFixture.Fails(input.Run("project", "recalculate", "-i", project, "-d", "D99999X"), "No assay data found for D99999X");

        var exported = Directory.CreateDirectory(Path.Combine(_dir, "export")).FullName;
        // An empty datetime format leaves the timestamp out of the file names, so each requested
        // type yields Mine_ plus its type name; the ordinal sort makes the comparison independent
        // of the order in which the file system lists files.
        Ok("project", "export", "-i", project, "-o", exported, "--npx", "--npx-csv", "--extended-npx", "--extended-npx-csv",
            "--cli-data-export", "--analysis-report", "--prefix", "Mine", "--datetime-format", "");
        Assert.Equal(["Mine_Analysis_Report.pdf", "Mine_CLI_Data_Export.parquet", "Mine_Extended_NPX.csv",
                "Mine_Extended_NPX.parquet", "Mine_NPX.csv", "Mine_NPX.parquet"],
            Directory.GetFiles(exported).Select(Path.GetFileName).Order(StringComparer.Ordinal));
        Assert.All(RunsAndProjectFixture.Column(Path.Combine(exported, "Mine_NPX.parquet"), "SampleQC"), qc => Assert.Equal("PASS", qc));
        Assert.All(RunsAndProjectFixture.Column(Path.Combine(exported, "Mine_CLI_Data_Export.parquet"), "RunID"),
            id => Assert.Equal(input.RunId, id));
        Assert.StartsWith("SampleID;SampleType;WellID;PlateID", File.ReadLines(Path.Combine(exported, "Mine_Extended_NPX.csv")).First());
        // The report is opened with PdfPig and must have more than one page, with the word
        // Analysis on page one.
        using (var pdf = PdfDocument.Open(Path.Combine(exported, "Mine_Analysis_Report.pdf")))
        {
            Assert.True(pdf.NumberOfPages > 1);
            Assert.Contains("Analysis", pdf.GetPage(1).GetWords().Select(w => w.Text));
        }
        var all = Directory.CreateDirectory(Path.Combine(_dir, "all")).FullName;
        // --all writes the parquet and PDF outputs but no CSV files, the prefix falls back to the
        // project name Study, and the yyyy format appends the current year, for example Study_NPX_
        // followed by four digits.
        Ok("project", "export", "-i", project, "-o", all, "--all", "--datetime-format", "yyyy");
        var year = DateTime.Now.ToString("yyyy");
        Assert.Equal([$"Study_Analysis_Report_{year}.pdf", $"Study_CLI_Data_Export_{year}.parquet",
                $"Study_Extended_NPX_{year}.parquet", $"Study_NPX_{year}.parquet"],
            Directory.GetFiles(all).Select(Path.GetFileName).Order(StringComparer.Ordinal));
        var plain = Directory.CreateDirectory(Path.Combine(_dir, "plain")).FullName;
        // With no type flag, the export writes only the NPX parquet file.
        Ok("project", "export", "-i", project, "-o", plain, "--datetime-format", "");
        Assert.Equal(["Study_NPX.parquet"], Directory.GetFiles(plain).Select(Path.GetFileName));
        RunsAndProjectFixture.Fails(input.Run("project", "export", "-i", Path.Combine(_dir, "nowhere"), "--npx"), "does not exist");

        // File.Copy does not create directories, so the data and counts subfolders are made first,
        // and then every project file is copied to the same relative path.
        var corrupt = Path.Combine(_dir, "corrupt");
        Directory.CreateDirectory(Path.Combine(corrupt, "data"));
        Directory.CreateDirectory(Path.Combine(corrupt, "counts"));
        foreach (var file in Directory.GetFiles(project, "*", SearchOption.AllDirectories))
        {
            File.Copy(file, Path.Combine(corrupt, Path.GetRelativePath(project, file)));
        }
        // Appending one character to the first data file changes its content, and diagnose reports
        // this as corrupt panels; the original project stays intact for the finalize steps below.
        File.AppendAllText(Directory.GetFiles(Path.Combine(corrupt, "data")).First(), "x");
        RunsAndProjectFixture.Fails(input.Run("project", "diagnose", "-i", corrupt), "Corrupt panels in project");

        // Finalizing locks the project. After that any save fails, which is shown here by adding a
        // third layout copied from plate A.
        Ok("project", "finalize", "-i", project);
        Assert.Equal("Locked", Inspect(project).GetProperty("ProjectState").GetString());
        var plateC = input.Write("plateC.csv", File.ReadAllText(input.PlateA));
        RunsAndProjectFixture.Fails(input.Run("project", "add-plate-layout", "-i", plateC, "-o", project),
            "Cannot save project in Locked state");
    }

    [Fact]
    public void Create_FromRunsAndProjectJson_AndLayoutsWithSamplePlates()
    {
        var fromRuns = Path.Combine(_dir, "fromRuns");
        Ok("project", "create", "-o", fromRuns, "-i", input.RunsJson);
        Assert.Equal(4, Inspect(fromRuns).GetProperty("RunUnits").GetArrayLength());
        RunsAndProjectFixture.Fails(input.Run("project", "create", "-o", fromRuns, "-n", "Again"), "already exists and is not empty");

        var definition = input.Write("project.json",
            input.RunsDefinition("\"customerName\": \"Customer A\", \"customerEmail\": \"customer@company.com\","));
        var fromProject = Path.Combine(_dir, "fromProject");
        Ok("project", "create", "-o", fromProject, "-i", definition);
        var information = Inspect(fromProject).GetProperty("ProjectInformation");
        Assert.Equal(("Customer A", "Intensity"),
            (information.GetProperty("CustomerName").GetString(), information.GetProperty("NormalizationType").GetString()));

        var plates = Path.Combine(_dir, "plates");
        Ok("project", "create", "-o", plates, "-n", "Plates", "-t", "ExploreHT", "-d", "D10000X");
        Ok("project", "add-plate-layout", "-i", input.PlateA, "-o", plates, "--sp", "SP000001", "--ss", "SS000001");
        var metadata = Inspect(plates).GetProperty("PlateLayouts")[0].GetProperty("Metadata");
        Assert.Equal(("SP000001", "SS000001"),
            (metadata.GetProperty("SamplePlate").GetString(), metadata.GetProperty("SampleSourcePlate").GetString()));
        RunsAndProjectFixture.Fails(input.Run("project", "add-plate-layout", "-i", input.PlateB, "-o", plates, "--sp", "SP000002"),
            "SamplePlate and SampleSourcePlate must be specified together");
    }
}
