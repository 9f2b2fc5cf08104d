using CliFx;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli.External;

/// <summary>
/// Entry point for the external CLI application.
/// </summary>
public static class Program
{
    /// <summary>
    /// Collection of Lorlemex.NpxMap.Cli commands for external use.
    /// </summary>
    private static readonly IEnumerable<Type> ExternalCommands =
    [
        typeof(ProjectCommand),
        typeof(ProjectCreateCommand),
        typeof(ProjectExportCommand),
        typeof(UltimaCommand),
        typeof(UltimaMergeCommand),
        typeof(UltimaStandardCommand),
        typeof(FastqCommand),
        typeof(InfoCommand),
        typeof(ReadmeCommand),
        typeof(RunsCommand),
        typeof(SchemaCommand)
    ];

    /// <summary>
    /// Main entry point.
    /// </summary>
    public static async Task<int> Main() =>
        await new CliApplicationBuilder()
            .AddCommands(ExternalCommands)
            .SetTitle(SoftwareInformation.Current.Name)
            .SetDescription(SoftwareInformation.Current.CopyrightText)
            .UseTypeActivator(ServiceRegistrar.RegisterServices)
            .SetExecutableName("npx-map-cli-internal")
            .AllowDebugMode(false)
            .AllowPreviewMode(false)
            .Build()
            .RunAsync();
}
