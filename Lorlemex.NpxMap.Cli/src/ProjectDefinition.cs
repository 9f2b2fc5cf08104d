/*
 * Holds a project as read from JSON: product and normalization defaults, optional contact, report
 * and annotation fields, the selected DAR IDs, plate layouts and runs. Parse deserializes a
 * ProjectDto and converts it to this type, ResolveRelativePaths then rewrites every layout and run
 * path against a root, and Validate checks the result against the panel service.
 */
using System.Text.Json;
using Lorlemex.NpxMap.Cli.Dto;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

public class ProjectDefinition
{
    public ProductType ProductType { get; set; } = ProductType.Explore3072;
    public NormalizationType Normalization { get; init; } = NormalizationType.PlateControl;
    public Name? CustomerName { get; init; }
    public Email? CustomerEmail { get; init; }
    public Name? BusinessDevelopmentManagerName { get; init; }
    public Email? BusinessDevelopmentManagerEmail { get; init; }
    public AnalysisLabName? AnalysisLabName { get; init; }
    public Email? AnalysisLabEmail { get; init; }
    public ReportComment? ReportComment { get; init; }
    public required ProjectName ProjectName { get; set; }
    public SampleMatrix? SampleMatrix { get; init; }
    public Dictionary<string,string>? Annotations { get; init; }
    public required List<DarId> SelectedDarIds { get; set; }
    public required List<PlateLayoutDefinition> PlateLayouts { get; init; }
    public required List<RunDefinition> Runs { get; init; }

    public static ProjectDefinition Parse(string json, JsonSerializerOptions options)
    {
        try
        {
            // A null deserialization result throws here, but the catch below also catches that
            // exception, so every failure in this block reaches the caller as the outer
            // ExploreException with the original as its inner exception.
            return (ProjectDefinition)(JsonSerializer.Deserialize<ProjectDto>(json, options) ??
                   throw new ExploreException("Could not parse project json input [" + json + "]"));
        }
        catch (Exception reason)
        {
            throw new ExploreException("Input json format is not correct or could not be parsed", reason);
        }
    }
    
    /// <summary>
    /// Mutates the Path of each layout and run in place, so calling it twice applies the root
    /// resolution again to already resolved paths.
    /// </summary>
    public void ResolveRelativePaths(string root)
    {
        PlateLayouts.ForEach(x => x.ResolveRelativePath(root));
        Runs.ForEach(x => x.ResolveRelativePath(root));
    }
    
    /// <summary>
    /// Runs the checks in this order: selected DAR IDs for the product type, layout paths, run
    /// paths, index plates per run, a layout for each run's index plate, then each run's DAR IDs
    /// against the selected ones.
    /// </summary>
    public void Validate(PanelService panelService)
    {
        ValidationExtensions.ValidateDarIds(SelectedDarIds, ProductType, panelService);
        ValidationExtensions.ValidatePaths(PlateLayouts);
        ValidationExtensions.ValidatePaths(Runs);
        ValidationExtensions.ValidateIndexPlatesInRun(Runs);
        ValidationExtensions.ValidateIndexPlateLayoutsExists(Runs, PlateLayouts.Select(x => x.PlateId).ToList());
        ValidationExtensions.ValidateDarIds(Runs, SelectedDarIds, panelService);
    }
}
