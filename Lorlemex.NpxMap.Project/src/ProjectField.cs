namespace Lorlemex.NpxMap.Project;

/// <summary>
/// The different names of the fields possible to change in
/// <see cref="IProjectInformation"/>.
/// </summary>
public enum ProjectField
{
    /// <summary>
    /// The name of the change field for setting the project name.
    /// </summary>
    ProjectName,

    /// <summary>
    /// The name of the change field for setting the sample matrix.
    /// </summary>
    SampleMatrix,

    /// <summary>
    /// The name of the change field for setting the customer name.
    /// </summary>
    CustomerName,

    /// <summary>
    /// The name of the change field for setting the customer email.
    /// </summary>
    CustomerEmail,

    /// <summary>
    /// The name of the change field for setting the business development
    /// managers name.
    /// </summary>
    BusinessDevelopmentManagerName,

    /// <summary>
    /// The name of the change field for setting the business development
    /// managers email.
    /// </summary>
    BusinessDevelopmentManagerEmail,

    /// <summary>
    /// The name of the change field for setting the analysis lab name.
    /// </summary>
    AnalysisLabName,

    /// <summary>
    /// The name of the change field for setting the analysis lab email.
    /// </summary>
    AnalysisLabEmail,

    /// <summary>
    /// The name of the change field for setting the report comment.
    /// </summary>
    ReportComment,

    /// <summary>
    /// The name of the change field for adding comments to <see cref="IProjectInformation"/>.
    /// </summary>
    Comment,
}
