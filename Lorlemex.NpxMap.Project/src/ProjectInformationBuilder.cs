/*
 * Gathers project information from plain strings before a ProjectInformation exists: each With
 * method converts a non-blank string into its value type and treats null or whitespace as absent,
 * and returns the builder so calls chain. Build hands every field to the internal
 * ProjectInformation constructor, which sets them without logging, so loading records no history.
 */
using System.Collections.Generic;
using System.Linq;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Project;

internal class ProjectInformationBuilder
{
    private ProjectName _projectName = ProjectName.CreateDefault();
    private SampleMatrix? _sampleMatrix;
    private NormalizationType _normalizationType = NormalizationType.PlateControl;
    private Name? _customerName;
    private Email? _customerEmail;
    private Name? _businessDevelopmentManagerName;
    private Email? _businessDevelopmentManagerEmail;
    private AnalysisLabName? _analysisLabName;
    private Email? _analysisLabEmail;
    private ReportComment? _reportComment;
    private List<ProjectComment> _comments = new();
    private Dictionary<string, string> _annotations = new();

    /// <summary>
    /// Passed unchanged to the built ProjectInformation, which logs later edits to it.
    /// </summary>
    private readonly IHistory _history;

    public ProjectInformationBuilder(IHistory history)
    {
        _history = history;
    }

    public ProjectInformationBuilder WithProjectName(string projectName)
    {
        // A blank name leaves the current value, the default unless set earlier, instead of
        // clearing it as the other text methods do.
        if (!string.IsNullOrWhiteSpace(projectName))
        {
            _projectName = new ProjectName(projectName);
        }
        return this;
    }
    
    
    public ProjectInformationBuilder WithSampleMatrix(string sampleMatrix)
    {
        // Blank or null input resets the field to null, so a later blank call erases an earlier
        // value.
        _sampleMatrix = !string.IsNullOrWhiteSpace(sampleMatrix) ? new SampleMatrix(sampleMatrix) : null;
        return this;
    }

    public ProjectInformationBuilder WithCustomerName(string customerName)
    {
        _customerName = !string.IsNullOrWhiteSpace(customerName) ? new Name(customerName) : null;
        return this;
    }

    public ProjectInformationBuilder WithCustomerEmail(string customerEmail)
    {
        _customerEmail = !string.IsNullOrWhiteSpace(customerEmail) ? new Email(customerEmail) : null;
        return this;
    }

    public ProjectInformationBuilder WithBusinessDevelopmentManagerName(string businessDevelopmentManagerName)
    {
        _businessDevelopmentManagerName = !string.IsNullOrWhiteSpace(businessDevelopmentManagerName) ? new Name(businessDevelopmentManagerName) : null;
        return this;
    }

    public ProjectInformationBuilder WithBusinessDevelopmentManagerEmail(string businessDevelopmentManagerEmail)
    {
        _businessDevelopmentManagerEmail = !string.IsNullOrWhiteSpace(businessDevelopmentManagerEmail) ? new Email(businessDevelopmentManagerEmail) : null;
        return this;
    }

    public ProjectInformationBuilder WithAnalysisLabName(string analysisLabName)
    {
        _analysisLabName = !string.IsNullOrWhiteSpace(analysisLabName) ? new AnalysisLabName(analysisLabName) : null;
        return this;
    }

    public ProjectInformationBuilder WithAnalysisLabEmail(string AnalysisLabEmail)
    {
        _analysisLabEmail = !string.IsNullOrWhiteSpace(AnalysisLabEmail) ? new Email(AnalysisLabEmail) : null;
        return this;
    }

    public ProjectInformationBuilder WithReportComment(string reportComment)
    {
        _reportComment = !string.IsNullOrWhiteSpace(reportComment) ? new ReportComment(reportComment) : null;
        return this;
    }

    public ProjectInformationBuilder WithNormalizationType(string normalizationType)
    {
        // This Enum.Parse overload is case-sensitive and throws for null or an unknown name; a
        // numeric string such as "7" parses even if 7 is not a defined member.
        _normalizationType = (NormalizationType)System.Enum.Parse(typeof(NormalizationType), normalizationType);
        return this;
    }

    public ProjectInformationBuilder WithProjectComments(IEnumerable<ProjectComment> comments)
    {
        // ToList copies the sequence, so later changes to the source do not reach the built
        // object.
        _comments = comments.ToList();
        return this;
    }

    public ProjectInformationBuilder WithAnnotations(Dictionary<string,string> annotations)
    {
        // Kept by reference, so the built object and the caller share one dictionary.
        _annotations = annotations;
        return this;
    }

    /// <summary>
    /// Each call builds a new ProjectInformation, but repeated calls share the same comments list
    /// and annotations dictionary.
    /// </summary>
    public ProjectInformation Build()
    {
        return new ProjectInformation(
            _history,
            _projectName,
            _sampleMatrix,
            _customerName,
            _customerEmail,
            _businessDevelopmentManagerName,
            _businessDevelopmentManagerEmail,
            _analysisLabName,
            _analysisLabEmail,
            _reportComment,
            _normalizationType,
            _comments,
            _annotations
        );
    }
}
