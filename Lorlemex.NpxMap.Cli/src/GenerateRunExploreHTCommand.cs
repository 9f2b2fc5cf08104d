using System.Text.Json;
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// Generates run for given plate layout(s).
/// </summary>
[Command("generate explore-ht", Description = "Generates run for given plate layout(s).")]
public class GenerateRunExploreHTCommand : ICommand
{
    private PanelService panelService;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="panelService">The panelService</param>
    public GenerateRunExploreHTCommand(PanelService panelService)
    {
        this.panelService = panelService;
        Seed = new Random().Next();
    }

    /// <summary>
    /// Gets the destination directory where output is saved.
    /// </summary>
    [CommandOption("output", 'o', IsRequired = true,
        Description =
            "Destination directory where output is saved.")]
    public required DirectoryInfo OutputDirectory { get; init; }

    /// <summary>
    /// Gets the list darIds for the blocks.
    /// </summary>
    [CommandOption("dar-ids", 'd', IsRequired = false,
        Description = "List darIds for the blocks.")]
    public List<DarId>? DarIds { get; init; }

    /// <summary>
    /// Gets the list of panels to generate data for.
    /// </summary>
    [CommandOption("panels", IsRequired = false,
        Description = "List of Panels to generate data for.")]
    public List<Panel>? Panels { get; init; }

    /// <summary>
    /// Gets the plate layout for Index plate A.
    /// </summary>
    [CommandOption("plate-a", 'a', IsRequired = false,
        Description =
            "Plate layout for Index plate A.")]
    public FileInfo? IndexPlateA { get; init; }

    /// <summary>
    /// Gets the plate layout for Index plate B.
    /// </summary>
    [CommandOption("plate-b", 'b', IsRequired = false,
        Description =
            "Plate layout for Index plate B.")]
    public FileInfo? IndexPlateB { get; init; }

    /// <summary>
    /// Gets the add noise to sample controls and samples for non control assay counts.
    /// </summary>
    [CommandOption("noise-cv", 'c', IsRequired = false,
        Description =
            "Add noise to sample controls and samples for non control assay counts.")]
    public bool NoiseCV { get; init; }

    /// <summary>
    /// Gets the set the generation mode.
    /// </summary>
    [CommandOption("mode", 'm',
        Description = "Set the generation mode.")]
    public GenerateCountType Mode { get; init; }

    /// <summary>
    /// Gets the set the generation seed.
    /// </summary>
    [CommandOption("seed", 's',
        Description = "Set the generation seed.")]
    public int Seed { get; init; }

    /// <summary>
    /// Gets a value indicating whether use the latest lot/batch for the supplied Panels
    /// </summary>
    [CommandOption("latest-batch", Description = "Use the latest lot/batch for the supplied Panels")]
    public bool LatestBatch { get; init; }

    /// <summary>
    /// Returns a list of plate layouts given by the command line arguments.
    /// </summary>
    private List<GenPlateLayout> GetPlateLayouts()
    {
        List<GenPlateLayout> plateLayouts = new List<GenPlateLayout>();

        if (IndexPlateA != null)
        {
            PlateLayout plateAPlateLayout = Parsers.ParsePlateLayout(IndexPlateA.FullName).PlateLayout;
            plateLayouts.Add(new GenPlateLayout(IndexPlateName.IndexPlateA, plateAPlateLayout.WellsForQc.ToList(),
                IndexPlateA.FullName, ProductType.ExploreHT));
        }

        if (IndexPlateB != null)
        {
            PlateLayout plateBPlateLayout = Parsers.ParsePlateLayout(IndexPlateB.FullName).PlateLayout;
            plateLayouts.Add(new GenPlateLayout(IndexPlateName.IndexPlateB, plateBPlateLayout.WellsForQc.ToList(),
                IndexPlateB.FullName, ProductType.ExploreHT));
        }

        // Checks that all plate layouts are the same product type
        foreach (var plateLayout in plateLayouts)
        {
            // Every layout above is built with ExploreHT, so this check throws only if that is
            // changed.
            if (plateLayout.ProductType != ProductType.ExploreHT)
            {
                throw new CommandException(
                    $"Found plate layout from other product than {ProductType.ExploreHT}");
            }
            // Each layout must also pass the check for the chosen generation mode before any
            // output is written.
            Mode.VerifyPlateLayoutSystematicEffect(plateLayout);
        }

        return plateLayouts;
    }

    /// <summary>
    /// Method that defines what happens when the command is executed.
    ///
    /// This method assumes it is the only way of creating runs for Explore HT.
    /// 
    /// Use <c> dotnet Lorlemex.NpxMap.Cli.dll --help</c> for information about the arguments that this command takes.
    /// </summary>
    public ValueTask ExecuteAsync(IConsole console)
    {
        panelService.LoadPanelData(ProductType.ExploreHT);

        console.Error.WriteLine("Data generating using seed: " + Seed);
        Random random = new Random(Seed);

        // Layouts are parsed and checked before lots are resolved, so an invalid layout fails
        // before any random draw; this order is the reverse of the 3072 command.
        List<GenPlateLayout> plateLayouts = GetPlateLayouts();
        List<Lot> lots = LotsUtility.ResolveLots(panelService, random, Panels, DarIds, LatestBatch).ToList();

        // The leading slash is kept by Path.Join, giving a double separator before "counts".
        string outputDir = System.IO.Path.Join(OutputDirectory.FullName, "/counts");

        RunGenerator runGenerator = new RunGenerator(plateLayouts, lots, random, outputDir);
        var countFiles = runGenerator.CountFiles;
        // Count files share one Random, so their order affects the generated values for a given
        // seed.
        foreach (CountFile countFile in countFiles)
        {
            CountsGenerator.WriteCountRecords(countFile, NoiseCV, Mode, random);
        }

        runGenerator.WriteRunMetaDataFile();

        // Only this JSON goes to stdout; the seed message goes to stderr.
        console.Output.WriteLine(JsonSerializer.Serialize(new RunResult(runGenerator.FlowcellId,
            [..lots.Select(x => x.DarId.Value)])));

        return default;
    }
}
