namespace Lorlemex.NpxMap.DataGenerator;

using System.Text.Json;
using CliFx;
using CliFx.Attributes;
using CliFx.Infrastructure;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Cli;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;
using Lorlemex.NpxMap.QC;

/// <summary>
/// create-project command to generate files simulating the output from runs.
/// </summary>
[Command("generate project", Description = "Creates a new Explore project.")]
public class CreateProjectCommand : ICommand
{
    private ProjectFactory projectFactory;

    private PanelService panelService;

    private ILogger<CreateProjectCommand> logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="CreateProjectCommand"/> class.
    /// </summary>
    /// <param name="projectFactory">Factory used to create the project.</param>
    /// <param name="panelService">Panel service instance for configure panel data archive.</param>
    /// <param name="logger">A logger.</param>
    public CreateProjectCommand(
        ProjectFactory projectFactory,
        PanelService panelService,
        ILogger<CreateProjectCommand> logger)
    {
        this.projectFactory = projectFactory;
        this.panelService = panelService;
        this.logger = logger;

        // A fresh random seed is the default; the --seed option, when given, replaces it after
        // construction, so passing the logged value reproduces the same counts.
        this.Seed = new Random().Next();
    }

    /// <summary>
    /// Gets or inits directory to create the project in.
    /// </summary>
    [CommandOption("output", 'o', IsRequired = true, Description = "Directory to create the project in.")]
    public required DirectoryInfo Output { get; init; }

    /// <summary>
    /// Gets or inits number of plate layouts to be in project.
    /// </summary>
    [CommandOption("num-plate-layouts", 'r', IsRequired = true, Description = "Number of plate layouts to be in project.")]
    public required int NumberOfPlatelayouts { get; init; }

    /// <summary>
    /// Gets or inits the name of the project to be created.
    /// </summary>
    [CommandOption("name", 'n', IsRequired = true, Description = "Name of project to be created.")]
    public required string Name { get; init; }

    /// <summary>
    /// Gets or sets list of DarIds for the blocks or panels.
    /// </summary>
    [CommandOption("dar-ids", 'd', IsRequired = true, Description = "List DarIds for the blocks or panels.")]
    public required List<DarId> DarIds { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether a runs definition should be generated instead of a project.
    /// </summary>
    [CommandOption("generate-definition", IsRequired = false, Description = "Whether to generate a runs/project definition instead")]
    public bool GenerateDefinition { get; set; }

    /// <summary>
    /// Gets or sets the path to the Panel data archive file to use if not configuring it with the environment variable.
    /// </summary>
    [CommandOption("panel-data-archive", IsRequired = false, Description = "Path to the Panel data archive file to use if not configuring it with the environment variable.")]
    public FileInfo? PanelDataArchive { get; set; }

    /// <summary>
    /// Gets or inits the seed that is being used in the simulation of counts.
    /// </summary>
    [CommandOption("seed", 's', Description = "Set the generation seed.")]
    public int Seed { get; init; }

    private DirectoryInfo PlateLayoutsDirectory => new DirectoryInfo(Path.Combine(this.Output.FullName, "plate_layouts"));

    private string RunsDirectory => Path.Combine(this.Output.FullName, "runs");

    /// <summary>
    /// Execution of the command.
    /// </summary>
    /// <param name="console">Unused.</param>
    /// <exception cref="CliFx.Exceptions.CommandException">Thrown when the DarIds belong to more than one product.</exception>
    public ValueTask ExecuteAsync(IConsole console)
    {
        // Panel data must be loaded before any DarId is resolved to a lot below; a null archive
        // path leaves the choice of source to the panel service.
        this.panelService.LoadPanelData(this.PanelDataArchive);
        this.logger.LogInformation("Data generating using seed: {Seed}", this.Seed);
        // One generator drives run division and every counts file in order, so the same seed and
        // options give the same output only while these calls keep their order.
        var random = new Random(this.Seed);
        var lots = this.DarIds.Select(x => this.panelService.Lot(x)).ToList();

        var productTypes = lots.Select(x => x.ProductType).Distinct().ToList();
        // Runs are generated for a single product type, so all lots must share one; an empty DarId
        // list would leave no product and fail on the index below.
        if (productTypes.Count > 1)
        {
            throw new CliFx.Exceptions.CommandException($"Found DarIDs from multiple products: {string.Join(", ", productTypes)}");
        }

        // A runs directory is passed only for definitions, where count files are written to disk;
        // for a project the data stays in memory.
        var runs = GenPlateLayoutExtensions.GenerateMany(productTypes[0], this.NumberOfPlatelayouts).CreateRunDivision(this.NumberOfPlatelayouts, lots, random, this.GenerateDefinition ? Path.Combine(this.Output.FullName, "runs") : null);
        if (this.GenerateDefinition)
        {
            this.logger.LogInformation("Generating project definition ...");
            this.GenerateRunsDefinition(runs, random);
        }
        else
        {
            this.logger.LogInformation("Generating project ...");
            this.GenerateProject(runs, random);
        }

        return ValueTask.CompletedTask;
    }

    private void GenerateProject(IEnumerable<RunGenerator> runs, Random random)
    {
        var projectName = new ProjectName(this.Name);

        // The project takes the product of its lots, which all share one.
        var project = this.projectFactory.Create(this.panelService.Lot(this.DarIds[0]).ProductType, Path.Combine(this.Output.FullName, projectName.Value));
        project.ProjectInformation.ProjectName = new ProjectName(this.Name);

        var runUnitResults = new List<Task<RunUnitResult>>();
        foreach (var run in runs)
        {
            foreach (var gen in run.PlateLayouts)
            {
                var pl = gen.ToPlateLayout();
                project.ImportPlateLayout(pl);
            }

            // The cast assumes the metadata is a list; run units are matched to count files by
            // position, so both sequences must stay in the same order.
            var runUnitMetadatas = (List<RunUnitMetadata>)run.RunMetadata.RunMetadataV2;
            foreach (var (countsFile, i) in run.CountFiles.Select((c, i) => (c, i)))
            {
                // Counts are drawn on this thread, in order, because Random is not thread safe;
                // only the run unit construction below moves to worker threads.
                var counts = CountsGenerator.GetCounts(countsFile.PlateLayout, countsFile.Lot, random, false, true);
                var countsData = new CountsData(counts.Select(x => x.ToCountsRow()));
                var runUnitMetadata = runUnitMetadatas[i];
                runUnitResults.Add(
                    Task.Run(() => new RunUnitResult
                    {
                        RunUnitData = RunUnitData.Create(countsFile.Lot, countsFile.PlateLayout.ToPlateLayout(), countsData, runUnitMetadata, true),
                        Counts = countsData,
                    }));
            }
        }

        // All run units must finish before import, and they are imported in creation order so
        // project contents do not depend on task timing.
        Task.WaitAll([.. runUnitResults]);
        foreach (var result in runUnitResults)
        {
            project.ImportRunUnit(result.Result);
        }

        project.Save();
    }

    private void GenerateRunsDefinition(IEnumerable<RunGenerator> runs, Random random)
    {
        var runsDefinition = new RunsDefinition(this.Name, this.DarIds) { ProductType = this.panelService.Lot(this.DarIds[0]).ProductType };
        this.PlateLayoutsDirectory.Create();
        foreach (var run in runs)
        {
            foreach (var plate in run.PlateLayouts)
            {
                var pl = plate.ToPlateLayout();
                // Each plate layout file is named from its plate id, and the definition records
                // that same path, so the two must agree.
                pl.Write(this.PlateLayoutsDirectory);
                runsDefinition.PlateLayouts.Add(new PlateLayoutDefinition
                {
                    Path = Path.Combine(this.PlateLayoutsDirectory.FullName, $"{pl.PlateId}.csv"),
                    PlateId = pl.PlateId,
                });
            }

            var runDefinition = new RunDefinition(Path.Combine(this.RunsDirectory, run.FlowcellId));
            // The run metadata file is written before the count files of that run.
            run.WriteRunMetaDataFile();
            var runUnitMetadatas = (List<RunUnitMetadata>)run.RunMetadata.RunMetadataV2;
            foreach (var (c, i) in run.CountFiles.Select((c, i) => (c, i)))
            {
                var counts = CountsGenerator.GetCounts(c.PlateLayout, c.Lot, random, false, true);
                var countsFile = new Common.CountsFile(counts);
                var countsData = new CountsData(counts.Select(x => x.ToCountsRow()));
                var runUnitMetadata = runUnitMetadatas[i];
                // Count file paths exist only when a runs directory was given to the run division,
                // which is always the case on this path.
                countsFile.Write(c.FilePath ?? throw new ArgumentException("Count file path was null"));

                runDefinition.RunUnits.Add(new RunUnitDefinition
                {
                    PlateLayout = c.PlateLayout.PlateId,
                    LibraryNumber = new LibraryNumber(runUnitMetadata.LibraryNumber),
                    IndexPlate = c.PlateLayout.IndexPlate,
                    Panel = c.Lot.Panel,
                });
            }

            runsDefinition.Runs.Add(runDefinition);
        }

        // The definition file is named after the project and written to the output root, beside
        // the plate_layouts and runs directories.
        File.WriteAllText(Path.Combine(this.Output.FullName, this.Name + ".json"), JsonSerializer.Serialize(runsDefinition, Serializer.DefaultOptions(true)));
    }
}
