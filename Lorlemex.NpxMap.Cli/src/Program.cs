/*
 * Builds a CliFx application from every command in this assembly, creates commands through the
 * registered services with ProjectFactory added as transient, and returns the application's exit
 * code.
 */
using CliFx;
using Microsoft.Extensions.DependencyInjection;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;


namespace Lorlemex.NpxMap.Cli;

public static class Program
{
    public static async Task<int> Main()
    {
        // Debug and preview modes are disabled, so CliFx does not offer their built-in options.
        return await new CliApplicationBuilder()
                .AddCommandsFromThisAssembly()
                .SetTitle(SoftwareInformation.Current.Name)
                .SetDescription(SoftwareInformation.Current.CopyrightText)
                .UseTypeActivator(x => ServiceRegistrar.RegisterServices(x, services => { services.AddTransient<ProjectFactory>(); }))
                .SetExecutableName("npx-map-cli")
                .AllowDebugMode(false)
                .AllowPreviewMode(false)
                .Build()
                .RunAsync();
    }
}
