namespace Lorlemex.NpxMap.Project;

using System.Collections.Generic;
using Lorlemex.NpxMap.Common;

/// <summary>
/// Information describing a project.
/// </summary>
public interface IProjectInformation
{
    /// <summary>
    /// Gets or sets the name of the project.
    /// </summary>
    public ProjectName ProjectName { get; set; }

    /// <summary>
    /// Gets the sample matrix used in the project.
    /// </summary>
    public SampleMatrix? SampleMatrix { get; set; }

    /// <summary>
    /// Gets the name of the customer associated with the project.
    /// </summary>
    public Name? CustomerName { get; set; }

    /// <summary>
    /// Gets the email address of the customer associated with the project.
    /// </summary>
    public Email? CustomerEmail { get; set; }

    /// <summary>
    /// Gets the name of the business development manager associated with the project.
    /// </summary>
    public Name? BusinessDevelopmentManagerName { get; set; }

    /// <summary>
    /// Gets the email address of the business development manager associated with the project.
    /// </summary>
    public Email? BusinessDevelopmentManagerEmail { get; set; }

    /// <summary>
    /// Gets the name of the analysis lab associated with the project.
    /// </summary>
    public AnalysisLabName? AnalysisLabName { get; set; }

    /// <summary>
    /// Gets the email address of the analysis lab associated with the project.
    /// </summary>
    public Email? AnalysisLabEmail { get; set; }

    /// <summary>
    /// Gets the report comment associated with the project.
    /// </summary>
    public ReportComment? ReportComment { get; set; }

    /// <summary>
    /// Gets the comments associated with the project.
    /// </summary>
    public IEnumerable<ProjectComment> Comments { get; }

    /// <summary>
    /// Gets or sets the type of normalization used for the project.
    /// </summary>
    public NormalizationType NormalizationType { get; set; }

    /// <summary>
    /// Gets or sets the Plate Annotations associated with the project.
    /// </summary>
    public Dictionary<string, string> Annotations { get; set; }


    /// <summary>
    /// Adds an annotation to the samples.
    /// </summary>
    /// <param name="key">The key of the Plate annotation.</param>
    /// <param name="value">The value of the Plate annotation.</param>
    void AddToAnnotations(string key, string value);

    /// <summary>
    /// Removes an annotation from the project.
    /// </summary>
    /// <param name="key">The key of the Plate annotation to be removed.</param>
    void RemoveFromAnnotations(string key);

    /// <summary>
    /// Adds a new comment to the project information.
    /// </summary>
    /// <param name="comment">The comment to be added.</param>
    void AddComment(ProjectComment comment);

    /// <summary>
    /// Retrieves the project information as a data transfer object (DTO).
    /// </summary>
    /// <returns>The project information as a ProjectInformationDto object.</returns>
    ProjectInformationDto GetProjectInformationDto();
}
