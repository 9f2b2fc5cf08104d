/*
 * Runs the built npx-map-cli and the external program as separate processes through CliRunner,
 * then checks their exit codes and output for the information commands. Info and schema output is
 * parsed as JSON. Readme and help output is searched for names read by reflection from the command
 * classes and assembly attributes, so renaming a verb, option or product attribute keeps the
 * expected text in step with the program.
 */
using System.Reflection;
using System.Text.Json;
using CliFx.Attributes;
using Lorlemex.NpxMap.Cli;

namespace Lorlemex.NpxMap.Tests.Cli;

/// <summary>
/// Both programs start, and the information commands (info, readme, schema, group
/// commands, --help) do their job.
/// </summary>
public class InformationCommandTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("npx-cli-").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    [Fact]
    public void Info_WithoutArchive_PrintsVersions()
    {
        var result = CliRunner.Run("info");

        Assert.Equal(0, result.ExitCode);
        using var json = JsonDocument.Parse(result.Output);
        var versions = json.RootElement.GetProperty("versions");
        Assert.Equal(typeof(Lorlemex.NpxMap.Cli.Program).Assembly.GetName().Version!.ToString(3), versions.GetProperty("softwareVersion").GetString());
        // Run passes no archive, so NPX_MAP_PANEL_DATA_ARCHIVE is removed; info must still exit 0
        // and report the problem in panelDataError.
        Assert.True(json.RootElement.TryGetProperty("panelDataError", out _));
    }

    [Fact]
    public void Readme_PrintsEveryExternalVerbWithItsOptions()
    {
        var result = CliRunner.Run("readme");

        Assert.Equal(0, result.ExitCode);
        // These are the eleven commands the external program registers; readme must give each a
        // heading and list every option.
        Type[] verbs =
        [
            typeof(InfoCommand), typeof(FastqCommand), typeof(UltimaCommand), typeof(UltimaStandardCommand),
            typeof(UltimaMergeCommand), typeof(RunsCommand), typeof(ProjectCommand), typeof(ProjectCreateCommand),
            typeof(ProjectExportCommand), typeof(SchemaCommand), typeof(ReadmeCommand)
        ];
        foreach (var verb in verbs)
        {
            Assert.Contains("### Verb: " + verb.GetCustomAttribute<CommandAttribute>()!.Name, result.Output);
            // OfType drops the nulls from properties without CommandOptionAttribute, so parameters
            // and plain properties are not checked.
            foreach (var option in verb.GetProperties().Select(p => p.GetCustomAttribute<CommandOptionAttribute>()).OfType<CommandOptionAttribute>())
            {
                Assert.Contains("--" + option.Name, result.Output);
            }
        }
        Assert.DoesNotContain("\0", result.Output, StringComparison.Ordinal);
    }

    [Fact]
    public void Readme_UnknownVerb_FailsWithMessage()
    {
        var result = CliRunner.Run("readme", "-v", "nosuchverb");

        // An unknown verb must end with exit code 1 and the message on stderr, not stdout.
        Assert.Equal(1, result.ExitCode);
        Assert.Contains("Unknown verb: nosuchverb", result.Error);
    }

    /// <summary>
    /// Each case names a schema type and one property its JSON Schema must list under properties.
    /// </summary>
    [Theory]
    [InlineData("fastq", "uniqueRunIdentifier")]
    [InlineData("runs", "plateLayouts")]
    [InlineData("create", "plateLayouts")]
    public void Schema_PrintsJsonSchema(string type, string property)
    {
        var result = CliRunner.Run("schema", type);

        Assert.Equal(0, result.ExitCode);
        using var json = JsonDocument.Parse(result.Output);
        Assert.True(json.RootElement.GetProperty("properties").TryGetProperty(property, out _));
    }

    [Fact]
    public void GroupCommand_ListsItsSubcommands()
    {
        var result = CliRunner.Run("project");

        Assert.Equal(0, result.ExitCode);
        Assert.Contains("project create", result.Output);
    }

    [Fact]
    public void Help_PrintsRootHelpWithProductAttributes()
    {
        var result = CliRunner.Run("--help");

        Assert.Equal(0, result.ExitCode);
        var assembly = typeof(Lorlemex.NpxMap.Cli.Program).Assembly;
        Assert.Contains(assembly.GetCustomAttribute<AssemblyProductAttribute>()!.Product, result.Output);
        Assert.Contains(assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()!.Copyright, result.Output);
        Assert.Contains("npx-map-cli", result.Output);
        Assert.Contains("transform", result.Output);
    }

    [Fact]
    public void ExternalProgram_RegistersItsElevenCommandsAndStarts()
    {
        // Each call starts its own process; project and ultima are group commands, so without a
        // subcommand they list their subcommands.
        var help = CliRunner.RunExternal("--help");
        var project = CliRunner.RunExternal("project");
        var ultima = CliRunner.RunExternal("ultima");
        var info = CliRunner.RunExternal("info");

        Assert.Equal(0, help.ExitCode);
        foreach (var verb in new[] { "project", "ultima", "fastq", "info", "readme", "runs", "schema" })
        {
            // The two leading spaces and the trailing space match a whole verb in the command
            // list, so "info" inside a longer word does not count.
            Assert.Contains("  " + verb + " ", help.Output);
        }
        // transform belongs only to npx-map-cli, whose help must show it.
        Assert.DoesNotContain("transform", help.Output);
        Assert.Contains("project create", project.Output);
        Assert.Contains("project export", project.Output);
        // add-run must not be registered under the external program's project group.
        Assert.DoesNotContain("project add-run", project.Output);
        Assert.Contains("ultima standard", ultima.Output);
        Assert.Contains("ultima merge", ultima.Output);
        Assert.Equal(0, info.ExitCode);
        Assert.Contains("softwareVersion", info.Output);
    }
}
