/*
 * Describes a project's run set read from JSON: product type, normalization, selected reference
 * ids, plate layouts and runs. Parse deserializes through a DTO, and ResolveRelativePaths anchors
 * layout and run paths at a root folder. Validate checks ids, paths, index plates and layout
 * references. RunUnitDefinition checks a run unit's stated panel against an estimated one.
 */
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Lorlemex.NpxMap.Cli.Dto;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

public class RunsDefinition
{
    public required ProjectName ProjectName { get; set; }
    public ProductType ProductType { get; set; } = ProductType.None;
    public NormalizationType Normalization { get; init; } = NormalizationType.Intensity;
    public SampleMatrix? SampleMatrix { get; init; }
    public Dictionary<string, string>? Annotations { get; init; }
    public required List<DarId> SelectedDarIds { get; init; }
    public required List<PlateLayoutDefinition> PlateLayouts { get; init; }
    public required List<RunDefinition> Runs { get; init; }

    public static RunsDefinition Parse(string json, JsonSerializerOptions options)
    {
        try
        {
            // The explicit cast converts the DTO into this type. A JSON literal null deserializes
            // to null and raises the exception.
            return (RunsDefinition)(JsonSerializer.Deserialize<RunsDto>(json, options) ?? throw new ExploreException($"Could not parse project json input [{json}]"));

        }
        catch (Exception e)
        {
            // Every failure, including the null case above, is rewrapped with this generic message
            // and the original is kept as the inner exception.
            throw new ExploreException("Input json format is not correct or could not be parsed", e);
        }
    }

    public void ResolveRelativePaths(string root)
    {
        PlateLayouts.ForEach(x => x.ResolveRelativePath(root));
        Runs.ForEach(x => x.ResolveRelativePath(root));
    }

    public void Validate(PanelService panelService)
    {
        SelectedDarIds.ValidateDarIds(ProductType, panelService);
        PlateLayouts.ValidatePaths();
        Runs.ValidatePaths();

        Runs.ValidateIndexPlatesInRun();
        Runs.ValidateIndexPlateLayoutsExists(PlateLayouts.Select(x => x.PlateId).ToList());
        Runs.ValidateDarIds(SelectedDarIds, panelService);
    }
}

public class RunUnitDefinition
{
    public required PlateId PlateLayout { get; init; }
    public required LibraryNumber LibraryNumber { get; init; }
    public required IndexPlateName IndexPlate { get; init; }
    public Panel? Panel { get; init; }
    public bool? Included { get; init; }

    internal void VerifyRunUnitTypeAgainstEstimated(RunUnitMetadata metadata)
    {

        // Fails only when no panel was given and none was estimated.
        if (Panel == null)
            if (metadata.EstimatedPanel.IsNotAvailable())
                throw new ExploreException(
                    $"Panel for library number {LibraryNumber}, index plate {metadata.IndexPlate} was neither specified or estimated");

        if (Panel != null)
        {
            if (!metadata.EstimatedPanel.IsNotAvailable())
            {
                // Compared as text, so a specified Panel.Oncology agrees with an estimated
                // "Oncology". When only one side is present, nothing is compared.
                if (Panel.ToString() != metadata.EstimatedPanel.Value)
                    throw new ExploreException(
                        $"Specified panel and estimated panel does not match {Panel} != {metadata.EstimatedPanel}");
            }
        }
    }
}
