using System.Text.Json;
using CliFx;
using CliFx.Attributes;
using CliFx.Infrastructure;
using CsvHelper.Configuration;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// Generates run metadata and counts files for specified libraries, plates, and panels/blocks for a
/// given project type for use with the preprocessing app.
/// </summary>
[Command("generate preprocessing", Description = "Generates run metadata and counts files for specified libraries, plates, and panels/blocks for a given project type.")]
public class GeneratePreprocessingRunCommand : ICommand
{
    /// <summary>
    /// Gets the type of project to create
    /// </summary>
    [CommandOption("product-type", 'p', IsRequired = true, Description = "The type of project to create")]
    public required ProductType ProductType { get; init; }

    /// <summary>
    /// Gets the blocks or panels to create from
    /// </summary>
    [CommandOption("block-or-panels", IsRequired = true, Description = "List of blocks or panels to generate data for.")]
    public required List<string> BlockOrPanels { get; init; }

    /// <summary>
    /// Gets the plates to create from
    /// </summary>
    [CommandOption("plates", IsRequired = true, Description = "List of index plates to generate data for.")]
    public required List<string> Plates { get; init; }

    /// <summary>
    /// Gets the libraries to create from
    /// </summary>
    [CommandOption("libraries", IsRequired = true, Description = "List of libraries to generate data for.")]
    public required List<int> Libraries { get; init; }

    /// <summary>
    /// Gets a value indicating whether randomness should be added to counts data.
    /// </summary>
    [CommandOption("add-noise", 'n', IsRequired = false, Description = "Add noise to the counts data")]
    public bool AddNoise { get; init; }

    /// <summary>
    /// Gets the threshold for how far the noise can vary from the counts in percent. Default is 10 (%)
    /// </summary>
    [CommandOption("noise-diff", 'd', IsRequired = false, Description = "How much the noise should be able to differ from the original counts in percent. Default is 10%")]
    public int NoiseDiff { get; init; }

    /// <summary>
    /// Gets the file path to write to
    /// </summary>
    [CommandOption("output-folder", 'o', IsRequired = false, Description = "File path to write to. Input to validate functionality")]
    public DirectoryInfo? OutputFolder { get; init; }

    /// <summary>
    /// Gets the seed used
    /// </summary>
    [CommandOption("seed", 's', Description = "Set the generation seed.")]
    public int Seed { get; init; }

    /// <summary>
    /// Gets a value indicating whether to name the counts files with a simple file name.
    /// If true, the count file will have the following format &lt;library number&gt;_&lt;Index plate&gt;_&lt;Panel/Block&gt;.csv.
    /// If false, the count file name will have the following format: counts_&lt;Date yyyy-MM-dd&gt;_&lt;Flowcell side&gt;&lt;Flowcell ID (without prefix)&gt;_L&lt;Library number&gt;_P&lt;Index plate&gt;_&lt;Panel/Block&gt;.csv
    /// <example>
    /// Counts file name with simple name option:
    /// 3_1.1_Inf-II.csv
    /// Counts file name with non-simple name option:
    /// counts_2024-08-20_A123B1CYE_L3_P1.1_Inf-II.csv
    /// </example>
    /// </summary>
    [CommandOption("simple-counts-file-name", Description = "Give the counts files file name of the format: <library number>_<Index plate>_<Panel/Block>.csv")]
    public bool SimpleCountsFileName { get; init; }

    private ILogger<GeneratePreprocessingRunCommand> _logger;
    private readonly string _flowcellId;
    private readonly string _flowcellSide;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="logger">Logger to use</param>
    public GeneratePreprocessingRunCommand(ILogger<GeneratePreprocessingRunCommand> logger)
    {
        _logger = logger;
        // Default of 10 percent, set here so the init-only option keeps it when no value is given
        // on the command line.
        NoiseDiff = 10;
        // A fresh seed per run unless one is supplied; it is logged in ExecuteAsync so a run can
        // be reproduced.
        Seed = new Random().Next();
        _flowcellId = "H3NJYDRX2";
        _flowcellSide = "A";
    }

    /// <summary>
    /// Gets the executes async
    /// </summary>
    /// <param name="console">The console</param>
    /// <returns>A task containing the value</returns>
    /// <exception cref="ArgumentException">Thrown when the argument is invalid</exception>
    public ValueTask ExecuteAsync(IConsole console)
    {
        // Log the seed before any random draws so the same output can be regenerated with --seed.
        _logger.LogInformation("Generating data using seed {Seed}", Seed);
        // One Random instance is shared by every draw below, so the iteration order of libraries,
        // plates and panels decides which numbers each file gets; reordering the loops changes the
        // output for a given seed.
        Random random = new Random(Seed);
        // Without an output folder, files are written to the current working directory.
        string directoryToWriteTo = OutputFolder?.FullName ?? Directory.GetCurrentDirectory();
        List<LibraryMetadataV4Dto> libraryMetadatas = new();
        List<RunUnitMetadataV4Dto> runUnitMetadatas = new();

        foreach (int library in Libraries)
        {
            // Summed over every plate and panel of this library, then used to derive the library's
            // read figures.
            long totalMatchedCounts = 0;
            
            foreach (string plate in Plates)
            {
                foreach (string blockOrPanel in BlockOrPanels)
                {
                    // Each plate and panel pair produces one counts file and one run unit entry.
                    RunUnitMetadataV4Dto runUnit = WriteCountsFile(directoryToWriteTo, library, GetPanel(blockOrPanel), plate, random);
                    runUnitMetadatas.Add(runUnit);
                    totalMatchedCounts += runUnit.MatchedCounts;
                }
            }

            // Calculate generated read and PF numbers
            // Techically reads and reads ph should not be the same as matched count as this is not a percentage value. 
            // It is the sum of the percentage of total preprocessed reads plus the percentage of total unmatched preprocessed reads,
            // Times the median of total preprocessed reads.
            // Example: 
            // 0.98(2094 LODs) + 0.52(66763 samples) + 0.77(525642 unmatched reads) * 207303.5 (median of preprocessed reads) = 610055
            // But this is not necessary to derive here, plus it is not a value that can be determined from metadata v4. However it is still useful 
            // to have a value here for simulating runs with.
            // Due to the Samples % Unique SampleIndex being restricted to 0.5-0.9 assessOverSequencedLibraryUniqueSampleIndex can never be a warning or failure
            long reads = 2 * totalMatchedCounts;
            // Without noise, ReadsPf is about 3.14 times the matched counts; with noise it lies
            // between 1.00 and 1.99 times. Example: 1000 matched counts gives 2000 reads and 3141
            // ReadsPf without noise.
            long readsPf = AddNoise ? AddNoiseToReadsPf(totalMatchedCounts, random) : (long) (totalMatchedCounts * Math.PI);  // Yum!
            // Both operands are cast to double so the division is not truncated; if the library
            // has no matched counts, reads is 0 and the result is NaN.
            double percentReadsPf = (double) readsPf / ((double) reads);

            // Library
            libraryMetadatas.Add(new LibraryMetadataV4Dto
            {
                LibraryNumber = library,
                Reads = reads,
                ReadsPf = readsPf,
                PercentPhix = AddNoise ? random.Next(0, 100) * 0.01 : 0.5,
                libraryFileName = "NA",
                PercentReadsPf = percentReadsPf,
                PreProcessingMethod = 3
            });
        }

        // Written only after all count files exist, because it lists every library and run unit
        // gathered above.
        using var runMetadataFile = File.Create(Path.Combine(directoryToWriteTo, "run_metadata.json"));
        using var writer = new StreamWriter(runMetadataFile);
        // The whole document is serialized to a string first and then written in one call.
        writer.Write(JsonSerializer.Serialize(CreateRunMetadata(libraryMetadatas, runUnitMetadatas), Serializer.DefaultOptions()));
        
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Writes one counts file built from a bundled asset file and returns the run unit metadata
    /// that points to it.
    /// </summary>
    private RunUnitMetadataV4Dto WriteCountsFile(string outputDir, int library, Panel panel, string plate, Random random)
    {
       // Creates the output folder if needed; doing nothing when it already exists makes repeated
       // calls harmless.
       Directory.CreateDirectory(outputDir);

       IndexPlate indexPlate = GetIndexPlate(plate);
       // Picks a random bundled asset run, so the noise-free output can still differ between
       // seeds.
       string pathForPanel = GetPathForPanel(indexPlate, panel, random);
       // These settings are not passed to the write call below.
       var csvHelperConfiguration = new CsvConfiguration(System.Globalization.CultureInfo.InvariantCulture);
       csvHelperConfiguration.Delimiter = ";";

       // The date is in UTC, so near midnight it can differ from the local date used in the run
       // metadata timestamps.
       string todaysDate = DateTime.UtcNow.ToString("yyyy-MM-dd");
       // Spaces in the panel description become underscores so the file name has no spaces.
       string panelString = panel.GetEnumDescription().Replace(" ", "_");
       // Both formats include library, plate and panel, so no two counts files in one run share a
       // name.
       string countFileName = SimpleCountsFileName 
           ? $"{library}_{indexPlate.Name.ToShortName()}_{panelString}.csv"
           : $"counts_{todaysDate}_{_flowcellSide}{_flowcellId}_L{library}_P{indexPlate.Name.ToShortName()}_{panelString}.csv";

       // Each parsed sample index is expanded to its full form for this plate; the barcodes are
       // copied unchanged.
       var countFile = new CountsFile(Parsers.ParseCounts(pathForPanel)
           .Select(x => new CountsRecord
           {
               SampleIndex = x.SampleIndex.GetCompleteSampleIndex(indexPlate),
               ForwardBarcode = x.ForwardBarcode,
               ReverseBarcode = x.ReverseBarcode,
               Count = AddNoise ? AddNoiseToCount(x.Count, random) : x.Count
           }));

       // An int sum; it is widened to long when libraries are totalled.
       int totalMatchedCounts = countFile.Sum(x => x.Count);
       countFile.Write(Path.Combine(outputDir, countFileName));

       return new RunUnitMetadataV4Dto()
       {
           Id = Guid.NewGuid(),
           CountsFileName = countFileName,
           LibraryNumber = library,
           IndexPlate = indexPlate.Name.ToShortName(),
           SampleIndexVersion = indexPlate.GetIndexListVersion().Value,
           EstimatedAssayLibrary = panelString,
           MatchedCounts = totalMatchedCounts,
       };
    }

    /// <summary>
    /// Scales a count by a random factor within plus or minus NoiseDiff percent, working in steps
    /// of 0.1 percent. Example: NoiseDiff 10 draws 900 to 1099, so 500 becomes 450 to 549.
    /// Random.Next excludes the upper bound, so the range is slightly asymmetric.
    /// </summary>
    private int AddNoiseToCount(int count, Random random)
    {
        var resultCount = (int)(count * (random.Next(1000 - NoiseDiff * 10, 1000 + NoiseDiff * 10) * 0.001));
        // Noise never pushes a count below 1, even where the source count was 0.
        if (resultCount < 1)
        {
            resultCount = 1;
        }
        return resultCount;
    }

    private long AddNoiseToReadsPf(long totalMatchedCounts, Random random)
    {
        // A factor from 1.00 to 1.99, because the upper bound 200 is excluded.
        return (long) (totalMatchedCounts * (random.Next(100, 200) * 0.01));
    }

    /// <summary>
    /// Maps the plate argument to an index plate for the chosen product type. Matching ignores
    /// case, and any value not listed throws.
    /// </summary>
    private IndexPlate GetIndexPlate(string plate)
    {
        IndexPlate indexPlate = ProductType switch
        {
            ProductType.Explore3072 => plate.ToLower() switch
            {
                "1" => new IndexPlate(IndexPlateName.IndexPlate1, new IndexListVersion(1)),
                "2" => new IndexPlate(IndexPlateName.IndexPlate2, new IndexListVersion(1)),
                "3" => new IndexPlate(IndexPlateName.IndexPlate3, new IndexListVersion(1)),
                "4" => new IndexPlate(IndexPlateName.IndexPlate4, new IndexListVersion(1)),
                _ => throw new ArgumentException(plate + " is not a valid plate number for Explore3072"),
            },
            ProductType.ExploreHT => plate.ToLower() switch
            {
                "a" => new IndexPlate(IndexPlateName.IndexPlateA, new IndexListVersion(2)),
                "b" => new IndexPlate(IndexPlateName.IndexPlateB, new IndexListVersion(2)),
                _ => throw new ArgumentException(plate + " is not a valid plate for ExploreHT"),
            },
            ProductType.Reveal => plate.ToLower() switch
            {
                "reveal" => new IndexPlate(IndexPlateName.IndexPlateA, new IndexListVersion(3)),
                _ => throw new ArgumentException(plate + " is not a valid plate number for Reveal"),
            },
            _ => throw new ArgumentException($"{ProductType} is not a valid product type"),
        };
        return indexPlate;
    }

    private static string GetPathForPanel(IndexPlate indexPlate, Panel panel, Random random)
    {
        // Assets are looked up relative to the application folder, not the working directory.
        string assetPath = Path.Combine(AppContext.BaseDirectory, "data/run/");
        var (kit, amountOfRuns) = indexPlate.ProductType switch
        {
            ProductType.Explore3072 => ("3K", 1),
            ProductType.ExploreHT => ("HT", 3),
            ProductType.Reveal => ("Reveal", 7),
            _ => throw new ArgumentException($"{indexPlate.ProductType} is not a valid product type")
        };

        // Random.Next excludes its upper bound, so the choice is run_1 to run_(amount minus 1).
        // For Explore3072 (amount 1) it is always run_1.
        var amountOfRunsPath = $"run_{random.Next(1, amountOfRuns)}";
        // Takes the first file whose name ends with the plate and panel suffix. The enumeration
        // order is not defined, so duplicate matches give no fixed choice.
        var path = Directory.EnumerateFiles(Path.Combine(assetPath, kit, amountOfRunsPath))
            .Where(f => f.EndsWith($"P{indexPlate.Name.ToShortName()}_{panel}.csv"))
            .FirstOrDefault();

        // Only Explore3072 falls back to a file matched on the panel alone, ignoring the plate.
        if (path == null && indexPlate.ProductType == ProductType.Explore3072)
        {
            path = Directory.EnumerateFiles(Path.Combine(assetPath, kit, amountOfRunsPath))
                .Where(f => f.EndsWith($"{panel}.csv"))
                .FirstOrDefault();
        }

        return path ?? throw new ArgumentException($"No file found for {amountOfRunsPath} in {panel} in {indexPlate.Name} in {assetPath}");
    }

    private Panel GetPanel(string panel)
    {
        // Panels are given as numbers from 1 to 8 (only 1 for Reveal); the same number means a
        // different panel for each product type.
        return ProductType switch
        {
            ProductType.Explore3072 => panel switch
            {
                "1" => Panel.Cardiometabolic,
                "2" => Panel.Inflammation,
                "3" => Panel.Neurology,
                "4" => Panel.Oncology,
                "5" => Panel.Cardiometabolic_II,
                "6" => Panel.Inflammation_II,
                "7" => Panel.Neurology_II,
                "8" => Panel.Oncology_II,
                _ => throw new ArgumentException(panel + " is not a valid panel number")
            },
            ProductType.ExploreHT => panel switch
            {
                "1" => Panel.Block_1,
                "2" => Panel.Block_2,
                "3" => Panel.Block_3,
                "4" => Panel.Block_4,
                "5" => Panel.Block_5,
                "6" => Panel.Block_6,
                "7" => Panel.Block_7,
                "8" => Panel.Block_8,
                _ => throw new ArgumentException(panel + " is not a valid block number")
            },
            ProductType.Reveal => panel switch
            {
                "1" => Panel.Reveal,
                _ => throw new ArgumentException(panel + " is not a valid panel number")
            },
            _ => throw new ArgumentException($"{ProductType} is not a valid product type")
        };
    }

    /// <summary>
    /// Creates a nested <see cref="RunMetadataV4Dto"/> containing detailed information about the Run itself.
    /// These details are fixed example values together with the given library and run unit metadata.
    /// </summary>
    private RunMetadataV4Dto CreateRunMetadata(List<LibraryMetadataV4Dto> libraryMetadatas, List<RunUnitMetadataV4Dto> runUnitMetadatas)
    {
        // Apart from the ids, the flowcell and the supplied lists, these values are fixed
        // examples. The timestamps use local time, with sequencing placed 12 to 6 hours before
        // preprocessing.
        return new RunMetadataV4Dto
        {
            Version = 4,
            Id = Guid.NewGuid(),
            ExperimentName = "RunGeneratedFromGenerateVerb",
            InstrumentId = "A01157",
            InstrumentType = "NovaSeq 6000",
            InstrumentRunNumber = 723,
            FlowcellId = _flowcellId,
            FlowcellType = "S4",
            FlowcellSide = _flowcellSide,
            SequencingEndTimestamp = DateTime.Now.AddHours(-6).ToIso8601String(),
            SequencingStartTimestamp = DateTime.Now.AddHours(-12).ToIso8601String(),
            PreProcessingRunTimestamp = DateTime.Now.ToIso8601String(),
            PreProcessingSoftwareName = "ngs2counts",
            PreProcessingVersion = "5.1.0",
            PreProcessingDataFormat = "CBCL",
            SequencingRecipeName = "S4_R1_8_20dk_8_22dk_8.xml",
            Libraries = libraryMetadatas,
            RunUnits = runUnitMetadatas
        };
    }
}
