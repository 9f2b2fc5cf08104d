/*
 * Records one change to a project-information field as a history operation, and replays it by
 * assigning the stored value back through the matching ProjectInformation setter. The constructor
 * fixes both the field and the value, so an operation always replays the same assignment.
 */
using System;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Project;

public partial class ProjectFieldOperation : ProjectOperationBase
{
    private readonly ProjectField _field;
    private readonly IStringType _obj;

    /// <summary>
    /// The description comes from the enum name and the value's ToString; a null value interpolates
    /// as empty text, e.g. "Changed CustomerName to ".
    /// </summary>
    public ProjectFieldOperation(ProjectField field, IStringType? obj)
        : base($"Changed {field} to {obj}")
    {
        _field = field;
        // Null is allowed here and stored as is, so replaying the operation clears the field
        // through its nullable cast.
        _obj = obj!;
    }
    
    /// <summary>
    /// Replays the change through the ProjectInformation setter, so the setter's change check and
    /// history recording run again. A cast that does not fit the value's type throws
    /// InvalidCastException; an unlisted field does nothing.
    /// </summary>
    public override void Apply(IExploreProject project)
    {
        Action action = _field switch
        {
            ProjectField.ProjectName => () => project.ProjectInformation.ProjectName = (ProjectName)_obj,
            ProjectField.SampleMatrix => () => project.ProjectInformation.SampleMatrix = (SampleMatrix?)_obj,
            ProjectField.CustomerName => () => project.ProjectInformation.CustomerName = (Name?)_obj,
            ProjectField.CustomerEmail => () => project.ProjectInformation.CustomerEmail = (Email?)_obj,
            ProjectField.BusinessDevelopmentManagerName => () => project.ProjectInformation.BusinessDevelopmentManagerName = (Name?)_obj,
            ProjectField.BusinessDevelopmentManagerEmail => () => project.ProjectInformation.BusinessDevelopmentManagerEmail = (Email?)_obj,
            ProjectField.AnalysisLabName => () => project.ProjectInformation.AnalysisLabName = (AnalysisLabName?)_obj,
            ProjectField.AnalysisLabEmail => () => project.ProjectInformation.AnalysisLabEmail = (Email?)_obj,
            ProjectField.ReportComment => () => project.ProjectInformation.ReportComment = (ReportComment?)_obj,
            _ => () => { },
        };
        action.Invoke();
    }
}
