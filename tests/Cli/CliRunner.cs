using System.Diagnostics;

namespace Lorlemex.NpxMap.Tests.Cli;

/// <summary>
/// Runs a built program (npx-map-cli or the external program) as README starts it: `dotnet
/// program.dll args`, from the test's output folder, and returns its exit code and output.
/// </summary>
public static class CliRunner
{
    public record Result(int ExitCode, string Output, string Error);

    /// <summary>npx-map-cli (001, every command).</summary>
    public static Result Run(params string[] args) =>
        RunProgram(typeof(Lorlemex.NpxMap.Cli.Program).Assembly.Location, null, args);

    /// <summary>The external program (002, 11 commands).</summary>
    public static Result RunExternal(params string[] args) =>
        RunProgram(typeof(Lorlemex.NpxMap.Cli.External.Program).Assembly.Location, null, args);

    /// <summary>
    /// NPX_MAP_PANEL_DATA_ARCHIVE is set to panelDataArchive, or removed when it is null, so the
    /// machine's own setting never reaches the program.
    /// </summary>
    public static Result RunProgram(string dll, string? panelDataArchive, params string[] args)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = Path.GetDirectoryName(dll)!,
        };
        start.ArgumentList.Add(dll);
        foreach (var arg in args)
        {
            start.ArgumentList.Add(arg);
        }
        start.Environment.Remove("NPX_MAP_PANEL_DATA_ARCHIVE");
        if (panelDataArchive != null)
        {
            start.Environment["NPX_MAP_PANEL_DATA_ARCHIVE"] = panelDataArchive;
        }

        using var process = Process.Start(start)!;
        var output = process.StandardOutput.ReadToEndAsync();
        var error = process.StandardError.ReadToEndAsync();
        if (!process.WaitForExit(TimeSpan.FromMinutes(5)))
        {
            process.Kill(true);
            process.WaitForExit();
        }
        return new Result(process.ExitCode, output.Result, error.Result);
    }
}
