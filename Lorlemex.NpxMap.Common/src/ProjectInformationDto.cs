/*
 * Carries a project's name, which is not nullable, plus optional sample matrix, customer and
 * business contact, analysis lab and report comment.
 */
namespace Lorlemex.NpxMap.Common;

public class ProjectInformationDto
{
    public ProjectName ProjectName { get; set; }
    public SampleMatrix? SampleMatrix { get; set; }
    public Name? CustomerName { get; set; }
    public Email? CustomerEmail { get; set; }
    public Name? BusinessDevelopmentManagerName { get; set; }
    public Email? BusinessDevelopmentManagerEmail { get; set; }
    public AnalysisLabName? AnalysisLabName { get; set; }
    public Email? AnalysisLabEmail { get; set; }
    public ReportComment? ReportComment { get; set; }
}
