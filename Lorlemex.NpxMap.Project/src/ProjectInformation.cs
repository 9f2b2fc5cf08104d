/*
 * Holds a project's descriptive metadata, its comment list and its string annotations, and reports
 * changes made through its public members to a shared IHistory. Each of the nine text setters
 * stores the new value and then, only if its text differs from the old one, adds a
 * ProjectFieldOperation naming the field. Normalization type, annotations and comments add their
 * own operation types. The internal constructor, used by ProjectInformationBuilder, fills the
 * backing fields directly, so loading saved state records nothing while later edits are logged.
 */
using System.Collections.Generic;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Project;

internal class ProjectInformation : IProjectInformation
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
    private readonly IHistory _history;
    /// <summary>
    /// Get-only auto-property; the internal constructor replaces the initial empty list with the
    /// caller's list instance, which is then shared.
    /// </summary>
    private List<ProjectComment> _comments { get; } = new();

    /// <summary>
    /// Assigning or editing this dictionary directly records no history; only AddToAnnotations and
    /// RemoveFromAnnotations log their changes.
    /// </summary>
    public Dictionary<string, string> Annotations { get; set; } = new();

    public ProjectName ProjectName
    {
        get => _projectName;
        set
        {
            var oldValue = _projectName;
            _projectName = value;
            // The check runs on the string Value after assignment, so a new instance with the same
            // text still replaces the old one but adds no history entry.
            if (HasChanged(value, oldValue))
            {
                _history.AddOperation(new ProjectFieldOperation(ProjectField.ProjectName, value));
            }
        }
    }

    public SampleMatrix? SampleMatrix
    {
        get => _sampleMatrix;
        set
        {
            var oldValue = _sampleMatrix;
            _sampleMatrix = value;
            if (HasChanged(value, oldValue))
            {
                // Clearing is logged too: going from a matrix with text "Plasma" to null makes
                // HasChanged compare "Plasma" with null, so an operation carrying null is added.
                _history.AddOperation(new ProjectFieldOperation(ProjectField.SampleMatrix, value));
            }
        }
    }

    public Name? CustomerName
    {
        get => _customerName;
        set
        {
            var oldValue = _customerName;
            _customerName = value;
            if (HasChanged(value, oldValue))
            {
                _history.AddOperation(new ProjectFieldOperation(ProjectField.CustomerName, value));
            }
        }
    }

    public Email? CustomerEmail
    {
        get => _customerEmail;
        set
        {
            var oldValue = _customerEmail;
            _customerEmail = value;
            if (HasChanged(value, oldValue))
            {
                _history.AddOperation(new ProjectFieldOperation(ProjectField.CustomerEmail, value));
            }
        }
    }

    public Name? BusinessDevelopmentManagerName
    {
        get => _businessDevelopmentManagerName;
        set
        {
            var oldValue = _businessDevelopmentManagerName;
            _businessDevelopmentManagerName = value;
            if (HasChanged(value, oldValue))
            {
                _history.AddOperation(new ProjectFieldOperation(ProjectField.BusinessDevelopmentManagerName, value));
            }
        }
    }

    public Email? BusinessDevelopmentManagerEmail
    {
        get => _businessDevelopmentManagerEmail;
        set
        {
            var oldValue = _businessDevelopmentManagerEmail;
            _businessDevelopmentManagerEmail = value;
            if (HasChanged(value, oldValue))
            {
                _history.AddOperation(new ProjectFieldOperation(ProjectField.BusinessDevelopmentManagerEmail, value));
            }
        }
    }

    public AnalysisLabName? AnalysisLabName
    {
        get => _analysisLabName;
        set
        {
            var oldValue = _analysisLabName;
            _analysisLabName = value;
            if (HasChanged(value, oldValue))
            {
                _history.AddOperation(new ProjectFieldOperation(ProjectField.AnalysisLabName, value));
            }
        }
    }

    public Email? AnalysisLabEmail
    {
        get => _analysisLabEmail;
        set
        {
            var oldValue = _analysisLabEmail;
            _analysisLabEmail = value;
            if (HasChanged(value, oldValue))
            {
                _history.AddOperation(new ProjectFieldOperation(ProjectField.AnalysisLabEmail, value));
            }
        }
    }

    public ReportComment? ReportComment
    {
        get => _reportComment;
        set
        {
            var oldValue = _reportComment;
            _reportComment = value;
            if (HasChanged(value, oldValue))
            {
                _history.AddOperation(new ProjectFieldOperation(ProjectField.ReportComment, value));
            }
        }
    }
    
    public NormalizationType NormalizationType
    {
        get => _normalizationType;
        set
        {
            // The enum is compared directly and, unlike the text setters, assigned only when it
            // differs; an equal value neither writes nor logs.
            if (_normalizationType != value)
            {
                _normalizationType = value;
                _history.AddOperation(new SetNormalizationTypeOperation(value));
            }
        }
    }

    public void AddToAnnotations(string key, string value)
    {
        // Indexer assignment adds or overwrites the key, and the operation is logged even when the
        // stored value was already the same.
        Annotations[key] = value;
        _history.AddOperation(new AddToAnnotationsOperation(key, value));
    }

    public void RemoveFromAnnotations(string key)
    {
        // Dictionary.Remove returns false for a missing key without throwing, and the removal is
        // logged either way.
        Annotations.Remove(key);
        _history.AddOperation(new RemoveAnnotationsOperation(key));
    }

    public ProjectInformationDto GetProjectInformationDto()
    {
        // Normalization type, comments and annotations are not part of the DTO; callers read them
        // from their own members.
        return new ProjectInformationDto
        {
            ProjectName = ProjectName,
            SampleMatrix = SampleMatrix,
            CustomerName = CustomerName,
            CustomerEmail = CustomerEmail,
            BusinessDevelopmentManagerName = BusinessDevelopmentManagerName,
            BusinessDevelopmentManagerEmail = BusinessDevelopmentManagerEmail,
            AnalysisLabName = AnalysisLabName,
            AnalysisLabEmail = AnalysisLabEmail,
            ReportComment = ReportComment

        };
    }

    /// <summary>
    /// Exposes the live list, so comments added later appear in a sequence obtained earlier; adding
    /// while it is being enumerated throws.
    /// </summary>
    public IEnumerable<ProjectComment> Comments => _comments;

    /// <summary>
    /// Starts from the defaults: the default project name, plate control normalization, and empty comments
    /// and annotations.
    /// </summary>
    public ProjectInformation(IHistory history)
    {
        _history = history;
    }
    /// <summary>
    /// Restores saved state by writing the backing fields, bypassing the logging setters; the
    /// comments list and annotations dictionary are kept as the very objects passed in.
    /// </summary>
    internal ProjectInformation(
        IHistory history,
        ProjectName projectName, 
        SampleMatrix? sampleMatrix,
        Name? customerName,
        Email? customerEmail,
        Name? businessDevelopmentManagerName,
        Email? businessDevelopmentManagerEmail, 
        AnalysisLabName? analysisLabName,
        Email? analysisLabEmail,
        ReportComment? reportComment,
        NormalizationType normalizationType,
        List<ProjectComment> comments,
        Dictionary<string,string> annotations
        ) : this(history)
    {
        _projectName = projectName;
        _sampleMatrix = sampleMatrix;
        _customerName = customerName; 
        _customerEmail = customerEmail;
        _businessDevelopmentManagerName = businessDevelopmentManagerName;
        _businessDevelopmentManagerEmail = businessDevelopmentManagerEmail;
        _analysisLabName = analysisLabName;
        _analysisLabEmail = analysisLabEmail;
        _reportComment = reportComment;
        _normalizationType = normalizationType;
        _comments = comments;
        Annotations = annotations;
    }

    public void AddComment(ProjectComment comment)
    {
        _comments.Add(comment);
        // Re-sorting after every add keeps comments in Timestamp order even when they arrive out
        // of order; List.Sort is unstable, so equal timestamps may swap places.
        _comments.Sort((x, y) => x.Timestamp.CompareTo(y.Timestamp));
        _history.AddOperation(new ProjectCommentOperation(comment));
    }

    /// <summary>
    /// Null-propagation makes null against null, or null against a value whose Value is null, count
    /// as unchanged, while "A" against "a" counts as changed because string inequality is ordinal.
    /// </summary>
    private static bool HasChanged(IStringType? newValue, IStringType? oldValue)
    {
        return newValue?.Value != oldValue?.Value;
    }
}
