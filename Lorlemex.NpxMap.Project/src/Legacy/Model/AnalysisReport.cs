/*
 * Holds a legacy project's report contacts (customer, business development manager and analysis
 * lab) and its report comment as plain strings.
 */
namespace Lorlemex.NpxMap.Project.Legacy.Model;

/// <summary>
/// The analysis report fields of a legacy project.
/// </summary>
public class AnalysisReport
{
    /// <summary>
    /// Each field starts as an empty string, so one that the file leaves out reads as empty rather
    /// than null.
    /// </summary>
    public string CustomerName { get; set; } = "";
    public string CustomerEmail { get; set; } = "";
    public string BusinessDevelopmentManagerName { get; set; } = "";
    public string BusinessDevelopmentManagerEmail { get; set; } = "";
    public string AnalysisLabName { get; set; } = "";
    public string AnalysisLabEmail { get; set; } = "";
    public string ReportComment { get; set; } = "";
}
