/*
 * Holds the JSON input for the project create verb and converts it into a ProjectDefinition
 * through an explicit cast. The cast first runs ValidateArFields, which rejects the characters ĸ
 * and ŉ in the customer, business development manager, lab and report comment fields. It then
 * wraps each set optional string in its value type and leaves unset ones null. Nested plate
 * layouts and runs go through the explicit casts of PlateLayoutDto and RunDto, and each run in
 * turn casts its RunUnitDto entries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Lorlemex.NpxMap.Common;
using Json.Schema.Generation;

namespace Lorlemex.NpxMap.Cli.Dto;

[Title("Input definition for project create verb")]
[Description("Creates a new NPX Map project based on input")]
public partial class ProjectDto
{
    [Description("The name of the generated project")]
    [Required]
    [MinLength(3), MaxLength(50)]
    [Pattern(@"^[a-zA-Z0-9\-_]*$")]
    public required string ProjectName { get; set; }

    [Description("Type of product used in the project")]
    [Default("ExploreHT")]
    public ProductType ProductType { get; set; } = ProductType.ExploreHT;

    [Description("The sample matrix used in samples of the runs in this project")]
    [MaxLength(100)]
    public string? SampleMatrix { get; set; }

    [Description("Project normalization setting")]
    [Default("PlateControl")]
    public NormalizationType Normalization { get; set; } = NormalizationType.PlateControl;

    /// <summary>
    /// This pattern only goes into the generated schema; the exclusion of ĸ and ŉ is enforced at
    /// conversion time by ValidateArFields.
    /// </summary>
    [Description("Project customer name")]
    [MaxLength(100)]
    [Pattern(@"^[\p{IsBasicLatin}\p{IsLatin-1Supplement}\p{IsLatinExtended-A}-[ĸŉ]]+$")] // Allow Norwegian characters and not  ĸ (unicode 0138) nor ŉ (unicode 0149)
    public string? CustomerName { get; set; }

    /// <summary>
    /// The email fields carry no schema pattern; during conversion they are wrapped in Email and
    /// are still scanned by ValidateArFields.
    /// </summary>
    [Description("Project customer email, must be a valid email address")]
    public string? CustomerEmail { get; set; }

    [Description("Project business development manager name")]
    [MaxLength(100)]
    [Pattern(@"^[\p{IsBasicLatin}\p{IsLatin-1Supplement}\p{IsLatinExtended-A}-[ĸŉ]]+$")] // Allow Norwegian characters and not ĸ (unicode 0138) nor ŉ (unicode 0149)
    public string? BusinessDevelopmentManagerName { get; set; }

    [Description("Project business development manager email, must be a valid email address")]
    public string? BusinessDevelopmentManagerEmail { get; set; }

    [Description("Analysis lab name")]
    [MaxLength(100)]
    [Pattern(@"^[\p{IsBasicLatin}\p{IsLatin-1Supplement}\p{IsLatinExtended-A}-[ĸŉ]]+$")] // Allow Norwegian characters and not ĸ (unicode 0138) nor ŉ (unicode 0149)
    public string? AnalysisLabName { get; set; }

    [Description("Analysis lab email, must be a valid email address")]
    public string? AnalysisLabEmail { get; set; }

    [Description("Comment text to be included in analysis report")]
    [MaxLength(5000)]
    [Pattern(@"^[\p{IsBasicLatin}\p{IsLatin-1Supplement}\p{IsLatinExtended-A}-[ĸŉ]]+$")] // Allow Norwegian characters and not ĸ (unicode 0138) nor ŉ (unicode 0149)
    public string? ReportComment { get; set; }

    [Description("Custom key-value pairs that will be written in metadata section of the NPX file")]
    public Dictionary<string, string>? Annotations { get; set; }

    /// <summary>
    /// Each id becomes a DarId, and an empty list still passes, since required only demands that
    /// the property is present.
    /// </summary>
    [Description("List of data analysis reference ids to be used for runs in the project")]
    [Required]
    public required List<string> SelectedDataAnalysisRefIds { get; set; }

    [Description("Plate layout files to be included in the project and used in the defined runs")]
    [Required]
    public required List<PlateLayoutDto> PlateLayouts { get; set; }

    [Description("The runs to be include in the project")]
    [Required]
    public required List<RunDto> Runs { get; set; }

    /// <summary>
    /// Matches one or more of ĸ and ŉ anywhere in a string, so IsMatch is true for "aĸb" and false
    /// for "æøå".
    /// </summary>
    private const string InvalidChars = @"[ĸŉ]+"; // only look for these characters

    /// <summary>
    /// Regex() returns the expression built from InvalidChars by the GeneratedRegex attribute, and
    /// ValidateArFields uses it for every checked field.
    /// </summary>
    [GeneratedRegex(InvalidChars)]
    private static partial Regex Regex();

    public static explicit operator ProjectDefinition(ProjectDto dto)
    {
        // Validation runs before any value type is built, so an illegal character is reported as
        // ExploreValidationException ahead of any error those constructors might raise.
        ValidateArFields(dto);

        // Annotations is handed over as the same dictionary instance, while the id, plate layout
        // and run fields get new lists built with ToList.
        return new ProjectDefinition
        {
            ProjectName = new ProjectName(dto.ProjectName),
            ProductType = dto.ProductType,
            Normalization = dto.Normalization,
            SampleMatrix = dto.SampleMatrix is null ? null : new SampleMatrix(dto.SampleMatrix),
            CustomerName = dto.CustomerName is null ? null : new Name(dto.CustomerName),
            CustomerEmail = dto.CustomerEmail is null ? null : new Email(dto.CustomerEmail),
            BusinessDevelopmentManagerName = dto.BusinessDevelopmentManagerName is null ? null : new Name(dto.BusinessDevelopmentManagerName),
            BusinessDevelopmentManagerEmail = dto.BusinessDevelopmentManagerEmail is null ? null : new Email(dto.BusinessDevelopmentManagerEmail),
            AnalysisLabName = dto.AnalysisLabName is null ? null : new AnalysisLabName(dto.AnalysisLabName),
            AnalysisLabEmail = dto.AnalysisLabEmail is null ? null : new Email(dto.AnalysisLabEmail),
            ReportComment = dto.ReportComment is null ? null : new ReportComment(dto.ReportComment),
            Annotations = dto.Annotations,
            SelectedDarIds = dto.SelectedDataAnalysisRefIds.Select(x => new DarId(x)).ToList(),
            PlateLayouts = dto.PlateLayouts.Select(x => (PlateLayoutDefinition)x).ToList(),
            Runs = dto.Runs.Select(x => (RunDefinition)x).ToList()
        };
    }

    /// <summary>
    /// Only these seven fields are checked, and ProjectName, SampleMatrix and Annotations are not.
    /// OfType&lt;string&gt; drops the nulls of unset fields, and the loop throws on the first
    /// matching value, so only one offending field is reported even when several contain the
    /// characters.
    /// </summary>
    private static void ValidateArFields(ProjectDto dto)
    {
        var arFields = new List<string?>
        {
            dto.CustomerName,
            dto.CustomerEmail, 
            dto.BusinessDevelopmentManagerName, 
            dto.BusinessDevelopmentManagerEmail, 
            dto.AnalysisLabName, 
            dto.AnalysisLabEmail, 
            dto.ReportComment
        };
        
        foreach (var value in arFields.OfType<string>().Where(value => Regex().IsMatch(value)))
        {
            throw new ExploreValidationException($"Illegal characters found in \"{value}\"");
        }
    }
}
