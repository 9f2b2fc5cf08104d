/*
 * Generates a synthetic batch by resolving lots, loading plate layouts, dividing them into runs,
 * and then writing count files, run metadata and a semicolon-delimited test definition CSV under
 * the output directory. ExecuteAsync loads panel data first and creates one Random from Seed. That
 * generator is passed to lot resolution, plate randomization, run division and count writing, so
 * every random draw made here comes from that single seeded generator. Plate layouts are written
 * and verified before any counts are produced. WriteTestFiles then writes each count file before
 * its CSV row, and each run's metadata after all of that run's count files.
 */
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using CsvHelper;
using CsvHelper.Configuration;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;
using System.Globalization;

namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// Command for creating batch files to use for generating data
/// </summary>
[Command("generate batch", Description = "Generates a batch configuration for given plate layout(s).")]
public class GenerateBatchCommand : ICommand
{
    private PanelService _panelService;
    private ILogger<GenerateBatchCommand> _logger;

    /// <summary>
    /// Constructor of GenerateBatchCommand.
    /// </summary>
    /// <param name="panelService">An instance of the PanelInformationService.</param>
    /// <param name="logger">An instance of a Logger</param>
    public GenerateBatchCommand(PanelService panelService, ILogger<GenerateBatchCommand> logger)
    {
        _panelService = panelService;
        _logger = logger;
        // These two values are only defaults, filled in before option binding; a supplied -t or -s
        // replaces them. When no seed is given, a random one is drawn.
        TestDefinitionFilename = new FileInfo("testdefinition.csv");
        Seed = new Random().Next();
    }

    /// <summary>
    /// Destination directory where output is saved
    /// </summary>
    [CommandOption("output", 'o', Description = "Destination directory where output is saved.", IsRequired = true)]
    public required DirectoryInfo OutputDirectory { get; init; }

    /// <summary>
    /// Directory with plate layout files
    /// </summary>
    [CommandOption("input-directory", 'i', Description = "Input directory with plate layout files.", IsRequired = false)]
    public DirectoryInfo? PlateLayoutDirectory { get; init; }

    /// <summary>
    /// Explicit plate layout files
    /// </summary>
    [CommandOption("plate-layouts", 'p', Description = "List plate layout files.", IsRequired = false)]
    public List<FileInfo>? PlateLayoutFiles { get; init; }

    /// <summary>
    /// List of DarIds to generate data for
    /// </summary>
    [CommandOption("dar-ids", 'd', Description = "List of DarIds to generate data for.", IsRequired = false)]
    public List<DarId>? DarIds { get; init; }

    /// <summary>
    /// List of Panels to generate data for
    /// </summary>
    [CommandOption("panels", Description = "List of Panels to generate data for.", IsRequired = false)]
    public List<Panel>? Panels { get; init; }

    /// <summary>
    /// Add noise to sample controls and samples for non control assay counts
    /// </summary>
    [CommandOption("noise-cv", 'c', Description = "Add noise to sample controls and samples for non control assay counts.", IsRequired = false)]
    public bool NoiseCV { get; init; }

    /// <summary>
    /// Filename for test definition file, default testdefinition.csv
    /// </summary>
    [CommandOption("test-definition-filename", 't', Description = "Filename for test definition file", IsRequired = false)]
    public FileInfo TestDefinitionFilename { get; init; }

    /// <summary>
    /// Use intensity normalization, otherwise plate control
    /// </summary>
    [CommandOption("intensity-normalization", 'n', Description = "Use intensity normalization, default is plate control", IsRequired = false)]
    public bool Intensity { get; init; }

    /// <summary>
    /// Selection for specifying expected test results
    /// </summary>
    [CommandOption("mode", 'm', Description = "Set the generation mode.")]
    public GenerateCountType Mode { get; init; }

    /// <summary>
    /// Toggles if the well positions of the specified plate layouts should be randomized
    /// </summary>
    [CommandOption("randomize-plate-layouts", 'r', Description = "Flag to randomize the layout of the provided plates.")]
    public bool RandomizePlateLayout { get; init; }

    /// <summary>
    /// Controls the randomness of generation
    /// </summary>
    [CommandOption("seed", 's', Description = "Set the generation seed.")]
    public int Seed { get; init; }

    /// <summary>
    /// When set we ignore any provided DarIds and instead resolve DarIds based on a panel name
    /// </summary>
    [CommandOption("latest-batch", Description = "Use the latest lot/batch for the supplied Panels")]
    public bool LatestBatch { get; init; }

    /// <inheritdoc />
    public ValueTask ExecuteAsync(IConsole console)
    {
        _panelService.LoadPanelData();

        // The seed is logged so that a run can be repeated by passing the same value back with -s.
        _logger.LogInformation("Generating data using seed {Seed}", Seed);
        var random = new Random(Seed);

        // The result is materialized because it is read three times: for the log line, by
        // GetProductType and by CreateRunDivision.
        var selectedLots = LotsUtility.ResolveLots(_panelService, random, Panels, DarIds, LatestBatch).ToList();

        _logger.LogInformation("Generating data for DarIds {DarIds}", selectedLots.Select(x => x.DarId));

        var productType = GetProductType(selectedLots);

        var platelayouts = ProcessPlates(productType, random);

        // The plate count is passed explicitly. Path.Join adds no extra separator before
        // "/counts", so an output of "out" gives "out/counts".
        var runDivision = platelayouts.CreateRunDivision(platelayouts.Count, selectedLots, random, Path.Join(OutputDirectory.FullName, "/counts"));

        WriteTestFiles(productType, runDivision, random);

        return ValueTask.CompletedTask;
    }


    /// <summary>
    /// Collapses the lots to their distinct product types and requires exactly one. For example,
    /// two ExploreHT lots give [ExploreHT], while ExploreHT plus Reveal throws a CommandException
    /// that names both.
    /// </summary>
    private static ProductType GetProductType(List<Lot> lots)
    {
        var productTypes = lots.Select(x => x.ProductType).Distinct().ToList();

        if (productTypes.Count > 1)
        {
            throw new CommandException($"Found DarIDs from multiple products: {string.Join(", ", productTypes)}");
        }

        return productTypes[0];
    }

    /// <summary>
    /// Parses each plate layout, optionally shuffles it, and writes it to the platelayouts folder.
    /// It also assigns an index plate from the file's position i in the path list, so the order of
    /// paths determines which index plate each layout gets.
    /// </summary>
    private List<GenPlateLayout> ProcessPlates(ProductType productType, Random random)
    {
        var platePaths = GetPlateLayoutPaths();

        var outputPlateLayoutsDir = new DirectoryInfo(Path.Join(OutputDirectory.FullName, "/platelayouts"));
        // DirectoryInfo.Create does nothing if the folder already exists. Layouts are written here
        // before the verification step below, so a verification failure leaves them on disk.
        outputPlateLayoutsDir.Create();

        var platelayouts = new List<GenPlateLayout>();
        foreach ((string p, int i) in platePaths.Select((e, i) => (e, i)))
        {
            var platelayout = Parsers.ParsePlateLayout(p).PlateLayout;

            if (RandomizePlateLayout)
            {
                // This uses the shared generator, so shuffling consumes draws and changes every
                // later random result for the same seed.
                platelayout = platelayout.RandomizePlate(random);
            }


            platelayout.Write(outputPlateLayoutsDir);

            IndexPlateName indexPlateName;
            switch (productType)
            {
                case ProductType.Explore3072:
                    // Explore3072 cycles through four index plates: positions 0 to 5 map to "1",
                    // "2", "3", "4", "1", "2".
                    indexPlateName = IndexPlateNameExtensions.ParseIndexPlateName((i % 4 + 1).ToString());
                    break;
                case ProductType.ExploreHT:
                    const int upperCaseAAsciiCode = 65;
                    // ExploreHT alternates between two index plates: i % 2 is added to the code of
                    // 'A', so positions 0, 1 and 2 give "A", "B" and "A".
                    indexPlateName = IndexPlateNameExtensions.ParseIndexPlateName(((char)(i % 2 + upperCaseAAsciiCode)).ToString());
                    break;
                case ProductType.Reveal:
                    indexPlateName = IndexPlateName.IndexPlateA;
                    break;
                default:
                    throw new CommandException($"Unexpected product type {productType} when parsing plate layouts");
            }

            platelayouts.Add(new GenPlateLayout(indexPlateName, platelayout.WellsForQc.ToList(), p, productType));
        }

        foreach (var plateLayout in platelayouts)
        {
            // Every layout is checked against the selected mode only after all of them are built.
            // A failure here aborts before any run division or count file exists.
            Mode.VerifyPlateLayoutSystematicEffect(plateLayout);
        }

        return platelayouts;
    }

    /// <summary>
    /// Explicit files take precedence: the directory option is read only when no file list is
    /// given. If neither is given, a CommandException is thrown.
    /// </summary>
    private List<string> GetPlateLayoutPaths()
    {
        List<string> platePaths = new List<string>();

        if (PlateLayoutFiles != null)
        {
            foreach (var plateLayoutFile in PlateLayoutFiles)
            {
                platePaths.Add(plateLayoutFile.FullName);
            }
        }
        else if (PlateLayoutDirectory != null)
        {
            // Only *.csv files directly in the directory are taken, with no subfolders, in the
            // order Directory.GetFiles returns them.
            foreach (var file in Directory.GetFiles(PlateLayoutDirectory.FullName, "*.csv"))
            {
                platePaths.Add(file);
            }
        }
        else
        {
            throw new CommandException("No plate layouts were provided through either input directory or list of plate layout files");
        }

        return platePaths;
    }

    /// <summary>
    /// Get the test definition filename
    /// </summary>
    public string GetTestDefinitionFilename()
    {
        var extension = Path.GetExtension(TestDefinitionFilename.FullName);

        // The check is an exact string comparison, so a name ending in ".CSV" or with no extension
        // is rejected.
        if (extension != ".csv")
        {
            throw new CommandException("Test definition file \"" + TestDefinitionFilename.FullName + "\" has to be a .csv file");
        }
        // Only the bare file name is returned. The CSV is therefore always written directly in the
        // output directory; for example, "-t sub/x.csv" produces x.csv there.
        return TestDefinitionFilename.Name;
    }

    private void WriteTestFiles(ProductType productType, IEnumerable<RunGenerator> runs, Random random)
    {
        // The StreamWriter creates the file or overwrites an existing one. The extension check
        // runs here, after plate layouts have already been written.
        using var writer = new StreamWriter(Path.Join(OutputDirectory.FullName, GetTestDefinitionFilename()));
        CsvConfiguration csvConfiguration = new CsvConfiguration(CultureInfo.InvariantCulture)
        {
            Delimiter = ";"
        };

        using var csv = new CsvWriter(writer, csvConfiguration);

        // The class map decides the header names and column order for BatchRecord rows.
        csv.Context.RegisterClassMap<BatchRecordMap>();

        csv.WriteHeader<BatchRecord>();
        // NextRecord ends the header row; without it, the first data record would continue on the
        // header line.
        csv.NextRecord();

        foreach (var runGenerator in runs)
        {
            foreach (var countFile in runGenerator.CountFiles)
            {
                // A count file's records are written before its CSV row. The writing draws noise
                // from the shared generator when NoiseCV is set.
                countFile.WriteCountRecords(NoiseCV, Mode, random);

                // The file paths are relative to the output directory and match the platelayouts
                // and counts folders created earlier.
                csv.WriteRecord(new BatchRecord
                {
                    ProductType = productType.ToString(),
                    PlateLayoutFile = "platelayouts/" + countFile.PlateLayout.FileName,
                    PlateId = countFile.PlateLayout.PlateId,
                    DarId = countFile.Lot.DarId.ToString(),
                    CountsFile = "counts/" + runGenerator.FlowcellId + "/" + countFile.FileName,
                    Normalization = Intensity ? "Intensity" : "Plate control"
                });
                csv.NextRecord();
            }

            // Run metadata is written after all count files of that run have been written.
            runGenerator.WriteRunMetaDataFile();
        }
    }
}
