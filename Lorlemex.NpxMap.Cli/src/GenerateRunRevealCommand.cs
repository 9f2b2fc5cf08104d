/*
 * Generates a simulated Reveal run from the command line: it loads Reveal panel data, resolves
 * lots for the requested panels or DarIds, and parses the index plate A layout and checks it
 * against the generation mode. One Random seeded from Seed is shared by lot resolution, the
 * RunGenerator and every count file write. Reordering or adding draws therefore changes what a
 * given seed produces. Count files go to a counts subfolder of the output directory, then the run
 * metadata file is written, and a JSON summary of the flowcell id and DarIds is printed.
 */
using System.Text.Json;
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

[Command("generate reveal", Description = "Generates run for given plate layout.")]
public class GenerateRunRevealCommand(PanelService panelService) : ICommand
{
    private readonly PanelService _panelService = panelService;

    [CommandOption("output", 'o', IsRequired = true, Description = "Destination directory where output is saved.")]
    public required DirectoryInfo OutputDirectory { get; init; }

    [CommandOption("dar-ids", 'd', IsRequired = false, Description = "List darIds for the panel.")]
    public List<DarId> DarIds { get; init; } = null!;

    [CommandOption("panels", IsRequired = false, Description = "List of Panels to generate data for.")]
    public List<Panel> Panels { get; init; } = null!;

    [CommandOption("plate-a", 'a', IsRequired = true, Description = "Plate layout for Index plate A.")]
    public required FileInfo IndexPlateA { get; init; }

    [CommandOption("noise-cv", 'c', IsRequired = false,
        Description = "Add noise to sample controls and samples for non control assay counts.")]
    public bool NoiseCV { get; init; }

    [CommandOption("mode", 'm', Description = "Set the generation mode.")]
    public GenerateCountType Mode { get; init; }

    [CommandOption("seed", 's', Description = "Set the generation seed.")]
    public int Seed { get; init; } = new Random().Next();

    [CommandOption("latest-batch", Description = "Use the latest lot/batch for the supplied Panels")]
    public bool LatestBatch { get; init; }

    /// <summary>
    ///     Reads the plate layouts and verifies them against the generation mode.
    /// </summary>
    /// <exception cref="CommandException"></exception>
    private List<GenPlateLayout> GetPlateLayouts()
    {
        var plateLayouts = new List<GenPlateLayout>();


        if (IndexPlateA != null!)
        {
            // Only the QC wells of the parsed layout are kept, with the file path stored beside
            // them.
            var platelayout = Parsers.ParsePlateLayout(IndexPlateA.FullName).PlateLayout;
            plateLayouts.Add(new GenPlateLayout(IndexPlateName.IndexPlateA, platelayout.WellsForQc.ToList(),
                IndexPlateA.FullName, ProductType.Reveal));
        }

        foreach (var plateLayout in plateLayouts)
        {
            if (plateLayout.ProductType != ProductType.Reveal)
            {
                throw new CommandException(
                    $"Found plate layout from other product than {ProductType.Reveal}");
            }

            // This runs before the RunGenerator is created, so a layout that does not suit the
            // systematic effect in Mode stops the command before any file is written.
            GenerateCountTypeExtensions.VerifyPlateLayoutSystematicEffect(Mode, plateLayout);
        }

        return plateLayouts;
    }

    public ValueTask ExecuteAsync(IConsole console)
    {
        _panelService.LoadPanelData(ProductType.Reveal);
        // The seed goes to the error stream so that standard output carries only the JSON result
        // printed at the end.
        console.Error.WriteLine($"Data generating using seed: {Seed}");
        var rng = new Random(Seed);
        var list = LotsUtility.ResolveLots(_panelService, rng, Panels, DarIds, LatestBatch).ToList();
        var layout = GetPlateLayouts();
        // For an output directory of /data/run this gives /data/run/counts.
        var outputFolder = Path.Join(OutputDirectory.FullName, "/counts");
        var runGenerator = new RunGenerator(layout, list, rng, outputFolder);
        foreach (var countFile in runGenerator.CountFiles)
        {
            // Every count file gets the same NoiseCV and Mode settings, and each call draws from
            // the shared rng in the order the files are listed.
            CountsGenerator.WriteCountRecords(countFile, NoiseCV, Mode, rng);
        }

        runGenerator.WriteRunMetaDataFile();
        // The DarIds reported are those of the resolved lots, not the raw DarIds option.
        console.Output.WriteLine(JsonSerializer.Serialize(new RunResult(runGenerator.FlowcellId,
            list.Select(x => x.DarId.Value).ToList())));
        return default;
    }
}
