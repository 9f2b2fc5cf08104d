namespace Lorlemex.NpxMap.DataGenerator;

using Lorlemex.NpxMap.Common;

/// <summary>
/// Serialized to JSON as the project definition; property names and shapes form the file format
/// read back elsewhere.
/// </summary>
internal class RunsDefinition
{
    public RunsDefinition(string projectName, List<DarId> selectedDataAnalysisRefIds)
    {
        this.ProjectName = new ProjectName(projectName);
        // Normalization is fixed here; the product type is ExploreHT unless the caller sets it.
        this.ProductType = ProductType.ExploreHT;
        this.Normalization = NormalizationType.PlateControl;
        // The list is kept by reference, not copied, so later changes to the caller's list show up
        // in the definition.
        this.SelectedDataAnalysisRefIds = selectedDataAnalysisRefIds;
        this.PlateLayouts = [];
        this.Runs = [];
    }

    public ProjectName ProjectName { get; }

    public ProductType ProductType { get; init; }

    public NormalizationType Normalization { get; init; }

    public List<DarId> SelectedDataAnalysisRefIds { get; }

    public List<PlateLayoutDefinition> PlateLayouts { get; init; }

    public List<RunDefinition> Runs { get; init; }
}

internal class PlateLayoutDefinition
{
    public required string Path { get; init; }

    public required PlateId PlateId { get; init; }
}

/// <summary>
/// The definition regarding the run.
/// </summary>
public class RunDefinition
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RunDefinition"/> class.
    /// </summary>
    /// <param name="path">The path to the run in file system.</param>
    public RunDefinition(string path)
    {
        // The generator passes an absolute path under the output's runs directory, not a relative
        // one.
        this.Path = path;
        this.RunUnits = [];
    }

    /// <summary>
    /// Gets path to the run; relative the runs directory in project.
    /// </summary>
    public string Path { get; init; }

    /// <summary>
    /// Gets list of the run units that are part of this run.
    /// </summary>
    public List<RunUnitDefinition> RunUnits { get; init; }
}

/// <summary>
/// The definition regarding the run unit.
/// </summary>
public class RunUnitDefinition
{
    /// <summary>
    /// Gets a value indicating whether or not this RunUnit should be included into the project/run package.
    /// </summary>
    public bool Included { get; init; } = true;

    /// <summary>
    /// Gets the plate layout that this run unit is part of.
    /// </summary>
    public required PlateId PlateLayout { get; init; }

    /// <summary>
    /// Gets library number identity; is always 1.
    /// </summary>
    public required LibraryNumber LibraryNumber { get; init; }

    /// <summary>
    /// Gets the IndexPlate name of the indexplate that was used.
    /// </summary>
    public required IndexPlateName IndexPlate { get; init; }

    /// <summary>
    /// Gets the panel that was incubated during this run unit.
    /// </summary>
    public required Panel Panel { get; init; }
}
