/*
 * Holds the JSON input for the runs verb and converts it into a RunsDefinition through an explicit
 * cast. It carries the same project name, product, normalization, sample matrix, annotations,
 * reference ids, plate layouts and runs as ProjectDto. It has no customer, manager, lab or report
 * fields, and its cast runs no character check of its own.
 */
using System.Collections.Generic;
using System.Linq;
using Lorlemex.NpxMap.Common;
using Json.Schema.Generation;

namespace Lorlemex.NpxMap.Cli.Dto;

[Title("Input definition for runs verb")]
[Description("Perform batch processing of runs and outputs an NPX file")]
public class RunsDto
{
    /// <summary>
    /// The pattern accepts letters, digits, hyphen and underscore, and it also matches an empty
    /// string, so the schema's length limits of 3 to 50 are what rule that out.
    /// </summary>
    [Description("The project name of generated NPX file")]
    [Required]
    [MinLength(3), MaxLength(50)]
    [Pattern(@"^[a-zA-Z0-9\-_]*$")]
    public required string ProjectName { get; set; }

    [Description("The type of product of the runs")]
    [Default("ExploreHT")]
    public ProductType ProductType { get; set; } = ProductType.ExploreHT;

    [Description("The sample matrix used in samples of the runs, present in metadata of generated NPX file")]
    [MaxLength(100)]
    public string? SampleMatrix { get; set; }

    [Description("The desired normalization type of data in generated NPX file")]
    [Default("PlateControl")]
    public NormalizationType Normalization { get; set; } = NormalizationType.PlateControl;

    [Description("Custom key-value pairs that will be written in metadata section of the NPX file")]
    public Dictionary<string, string>? Annotations { get; set; }

    [Description("List of data analysis reference ids to be used in the defined runs")]
    [Required]
    public required List<string> SelectedDataAnalysisRefIds { get; set; }

    [Description("Plate layout files used in the defined runs")]
    [Required]
    public required List<PlateLayoutDto> PlateLayouts { get; set; }

    [Description("The runs to include in processing")]
    [Required]
    public required List<RunDto> Runs { get; set; }

    /// <summary>
    /// An unset SampleMatrix stays null and Annotations is handed over as the same dictionary.
    /// Plate layouts and runs go through their DTOs' explicit casts, and each reference id is
    /// wrapped in a DarId.
    /// </summary>
    public static explicit operator RunsDefinition(RunsDto dto)
    {
        return new RunsDefinition
        {
            ProjectName = new ProjectName(dto.ProjectName),
            ProductType = dto.ProductType,
            Normalization = dto.Normalization,
            SampleMatrix = dto.SampleMatrix is null ? null : new SampleMatrix(dto.SampleMatrix),
            Annotations = dto.Annotations,
            SelectedDarIds = dto.SelectedDataAnalysisRefIds.Select(x => new DarId(x)).ToList(),
            PlateLayouts = dto.PlateLayouts.Select(x => (PlateLayoutDefinition)x).ToList(),
            Runs = dto.Runs.Select(x => (RunDefinition)x).ToList()
        };
    }
}
