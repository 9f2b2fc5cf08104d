/*
 * Prints software and panel data information as JSON on standard output. Panel data is loaded
 * first, from PanelDataArchive when one is given, so that CliInformation.Create can read it from
 * the shared panel service. A failed load that throws ExploreException does not stop the command;
 * the information is then built from whatever the service holds. Serializer options come from the
 * shared JsonConverters setup and are adjusted here to drop null values.
 */
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using System.Text.Json.Serialization;
using System.Text.Json;
using Lorlemex.NpxMap.Exports.Pdf;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

/// <summary>
///     Subcommand to display software info.
/// </summary>
[Command("info", Description = "Displays relevant information about the software.")]
[ReadmeExample("npx-map-cli info")]
[ReadmeDescription(
    """
    Outputs a json formatted string with the following information:

    | Field                                    | Description                                                                   |
    |------------------------------------------|-------------------------------------------------------------------------------|
    | versions.softwareVersion                 | The version of the CLI generating this information.                           |
    | versions.normalizationAndQcSpecification | The version of the specification for normalization and QC calculations.       |
    | versions.outputFileFormat                | The version of the data output format and specification.                      |
    | versions.researchUseLabel                | Research use only statement.                                                  |
    | panelData.version                        | The version of the panel data archive.                                        |
    | panelData.minimumSoftwareVersion         | The minimum software version that the configured panel data archive supports. |
    | panelData.products                       | Information of the available panels in the configured panel data archive.     |

    """
)]
public class InfoCommand(PanelService panelService) : ICommand
{
    private readonly PanelService _panelService = panelService;


    /// <summary>
    ///     Panel data archive to enumerate from.
    /// </summary>
    /// <remarks>
    ///     If a panel data archive is not provided, the global installed or configured archive is used.
    /// </remarks>
    [CommandOption("panel-data-archive", 'p', IsRequired = false, Description = "Path to the Panel data archive file to use if not configuring it with the environment variable.")]
    public FileInfo? PanelDataArchive { get; set; }

    /// <summary>
    ///     Execute command.
    /// </summary>
    public ValueTask ExecuteAsync(IConsole console)
    {
        try
        {
            // A null PanelDataArchive is passed through unchanged rather than being checked here.
            _panelService.LoadPanelData(PanelDataArchive);
        }
        catch (ExploreException)
        {
            // Configuration is optional for info command.
        }

        // The options are built from Environment.UserInteractive, so whether the process runs
        // interactively decides how the JSON is shaped.
        var options = JsonConverters.CreateOptions(Environment.UserInteractive);
        // Any property that CliInformation.Create leaves null is left out of the output instead of
        // being written as null.
        options.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;

        // Nothing else is written to standard output, so the result can be parsed directly. The
        // fields are those listed in the ReadmeDescription table.
        console.Output.WriteLine(
            JsonSerializer.Serialize(CliInformation.Create(_panelService), options));

        return default;
    }
}
