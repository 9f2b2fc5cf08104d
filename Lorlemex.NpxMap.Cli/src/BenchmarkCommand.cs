using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;

namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// Command by which benchmarks can be performed
/// </summary>
[Command("benchmark", Description = "Benchmarking")]
public class BenchmarkCommand : ICommand
{
    /// <summary>
    /// Executes the command.
    /// </summary>
    /// <param name="console">An ConsoleWrapper implementation of the console.</param>
    public ValueTask ExecuteAsync(IConsole console)
    {
        // Running the bare verb always ends as an error that shows help, so only the sub commands
        // do work.
        throw new CommandException("This is a verb grouping several benchmark commands, please refer to the sub commands below.", 0, true);
    }
}

/// <summary>
/// Lists every member of the Benchmark enum, which are the names that "benchmark run" accepts.
/// </summary>
[Command("benchmark list", Description = "Displays the list of available benchmarks.")]
public class BenchmarkListCommand : ICommand
{
    /// <summary>
    /// Executes the command.
    /// </summary>
    /// <param name="console">An ConsoleWrapper implementation of the console.</param>
    public ValueTask ExecuteAsync(IConsole console)
    {
        foreach (var benchmarkValue in Enum.GetValues<Benchmark>())
        {
            console.Output.WriteLine(benchmarkValue);
        }

        return ValueTask.CompletedTask;
    }
}

[Command("benchmark run", Description = "Run a named benchmark.")]
public class BenchmarkRunCommand : ICommand
{
    private readonly ProjectFactory _projectFactory;
    private readonly PanelService _panelService;
    private readonly ILogger<BenchmarkRunCommand> _logger;

    /// <summary>
    /// Constructor of BenchmarkRunCommand.
    /// </summary>
    /// <param name="projectFactory">An instance of the ProjectFactory.</param>
    /// <param name="panelService">An instance of the PanelInformationService.</param>
    /// <param name="logger">An instance of a Logger</param>
    public BenchmarkRunCommand(ProjectFactory projectFactory, PanelService panelService, ILogger<BenchmarkRunCommand> logger)
    {
        _projectFactory = projectFactory;
        _panelService = panelService;
        _logger = logger;
    }

    /// <summary>
    /// The name of the benchmark to run. Use npx-map-cli benchmark list to display available benchmark names.
    /// </summary>
    [CommandParameter(0, Description = "The name of the benchmark to run.")]
    public required Benchmark BenchmarkName { get; set; }

    /// <summary>
    /// Executes the command.
    /// </summary>
    /// <param name="console">An ConsoleWrapper implementation of the console.</param>
    public ValueTask ExecuteAsync(IConsole console)
    {
        // Loaded without a product type, unlike the batch command, before any benchmark is built.
        _panelService.LoadPanelData();

        console.Output.WriteLine($"Running benchmark {BenchmarkName}");
        // The whole benchmark list is built on each run and indexed by name; a name with no entry
        // makes the indexer throw.
        var benchmark = BenchmarkList.Benchmarks(_projectFactory, _panelService, _logger)[BenchmarkName];
        // The entries are lazy, so only the chosen benchmark is created and run.
        benchmark.Value.Run();

        return ValueTask.CompletedTask;
    }
}
