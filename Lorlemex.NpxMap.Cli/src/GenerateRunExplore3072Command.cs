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
[Command("generate explore-3072", Description = "Generates run for given plate layout(s).")]
public class GenerateRunExplore3072Command : ICommand
{
    private PanelService panelService;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="panelService">The panelService</param>
    public GenerateRunExplore3072Command(PanelService panelService)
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
    /// Gets the list darIds for the panels.
    /// </summary>
    [CommandOption("dar-ids", 'd', IsRequired = false,
        Description = "List darIds for the panels.")]
    public List<DarId>? DarIds { get; init; }

    /// <summary>
    /// Gets the list of panels to generate data for.
    /// </summary>
    [CommandOption("panels", IsRequired = false,
        Description = "List of Panels to generate data for.")]
    public List<Panel>? Panels { get; init; }

    /// <summary>
    /// Gets the plate layout for index plate 1.
    /// </summary>
    [CommandOption("plate-1", IsRequired = false,
        Description =
            "Plate layout for index plate 1.")]
    public FileInfo? IndexPlate1 { get; init; }

    /// <summary>
    /// Gets the plate layout for index plate 2.
    /// </summary>
    [CommandOption("plate-2", IsRequired = false,
        Description =
            "Plate layout for index plate 2.")]
    public FileInfo? IndexPlate2 { get; init; }

    /// <summary>
    /// Gets the plate layout for index plate 3.
    /// </summary>
    [CommandOption("plate-3", IsRequired = false,
        Description =
            "Plate layout for index plate 3.")]
    public FileInfo? IndexPlate3 { get; init; }

    /// <summary>
    /// Gets the plate layout for index plate 4.
    /// </summary>
    [CommandOption("plate-4", IsRequired = false,
        Description =
            "Plate layout for index plate 4.")]
    public FileInfo? IndexPlate4 { get; init; }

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
        // Plates are added in order 1 to 4; plates left out are skipped, and if none are given the
        // list is empty.
        List<GenPlateLayout> plateLayouts = new List<GenPlateLayout>();

        if (IndexPlate1 != null)
        {
            PlateLayout plateAPlateLayout = Parsers.ParsePlateLayout(IndexPlate1.FullName).PlateLayout;
            plateLayouts.Add(new GenPlateLayout(IndexPlateName.IndexPlate1, plateAPlateLayout.WellsForQc.ToList(),
                IndexPlate1.FullName, ProductType.Explore3072));
        }

        if (IndexPlate2 != null)
        {
            PlateLayout plateBPlateLayout = Parsers.ParsePlateLayout(IndexPlate2.FullName).PlateLayout;
            plateLayouts.Add(new GenPlateLayout(IndexPlateName.IndexPlate2, plateBPlateLayout.WellsForQc.ToList(),
                IndexPlate2.FullName, ProductType.Explore3072));
        }

        if (IndexPlate3 != null)
        {
            PlateLayout plate3PlateLayout = Parsers.ParsePlateLayout(IndexPlate3.FullName).PlateLayout;
            plateLayouts.Add(new GenPlateLayout(IndexPlateName.IndexPlate3, plate3PlateLayout.WellsForQc.ToList(),
                IndexPlate3.FullName, ProductType.Explore3072));
        }

        if (IndexPlate4 != null)
        {
            PlateLayout plate4PlateLayout = Parsers.ParsePlateLayout(IndexPlate4.FullName).PlateLayout;
            plateLayouts.Add(new GenPlateLayout(IndexPlateName.IndexPlate4, plate4PlateLayout.WellsForQc.ToList(),
                IndexPlate4.FullName, ProductType.Explore3072));
        }

        // Checks that all plate layouts are the same product type
        foreach (var plateLayout in plateLayouts)
        {
            // Every layout above is built with Explore3072, so this check throws only if that is
            // changed.
            if (plateLayout.ProductType != ProductType.Explore3072)
            {
                throw new CommandException(
                    $"Found plate layout from other product than {ProductType.Explore3072}");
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
    /// This method assumes it is the only way of creating runs for Explore 3072.
    /// 
    /// Use <c> dotnet Lorlemex.NpxMap.Cli.dll --help</c> for information about the arguments that this command takes.
    /// </summary>
    public ValueTask ExecuteAsync(IConsole console)
    {
        // Panel data must be loaded before lots are resolved from it.
        panelService.LoadPanelData(ProductType.Explore3072);

        // Written to stderr so stdout carries only the JSON result.
        console.Error.WriteLine("Data generating using seed: " + Seed);
        Random random = new Random(Seed);
        // Lots are resolved before the plate layouts are parsed, so draws from the seeded random
        // go to lots first; the HT command does these in the opposite order.
        List<Lot> lots = LotsUtility.ResolveLots(panelService, random, Panels, DarIds, LatestBatch).ToList();

        List<GenPlateLayout> plateLayouts = GetPlateLayouts();
        // Counts go in a "counts" subfolder; Path.Join keeps the leading slash, so the path
        // contains a double separator.
        string outputDir = System.IO.Path.Join(OutputDirectory.FullName, "/counts");

        RunGenerator runGenerator = new RunGenerator(plateLayouts, lots, random, outputDir);
        var countFiles = runGenerator.CountFiles;
        // Count files share one Random, so their order affects the generated values.
        foreach (CountFile countFile in countFiles)
        {
            CountsGenerator.WriteCountRecords(countFile, NoiseCV, Mode, random);
        }

        // Written after all count files.
        runGenerator.WriteRunMetaDataFile();

        // The flowcell id and the lot DarIds are printed as JSON on stdout so callers can parse
        // them.
        console.Output.WriteLine(JsonSerializer.Serialize(new RunResult(runGenerator.FlowcellId,
            [..lots.Select(x => x.DarId.Value)])));

        return default;
    }
}
