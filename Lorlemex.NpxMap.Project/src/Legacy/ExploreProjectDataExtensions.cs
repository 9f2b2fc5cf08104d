/*
 * Upgrades a legacy project record in place. Each run's metadata first migrates its own values.
 * Leftover JSON properties that no longer map to the model are then read, turned into current
 * fields, events or comments, and removed from the unmapped bag. Every step reads through one of
 * two helpers that delete a key once it is found, so an old field is consumed whether or not its
 * value is kept. The steps share only the ProjectData instance and touch disjoint keys, and
 * Migrate is the single entry point that runs them.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.RegularExpressions;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project.Legacy.Model;
using User = Lorlemex.NpxMap.Project.Legacy.Model.User;

namespace Lorlemex.NpxMap.Project.Legacy;

public static class ExploreProjectDataExtensions
{
    /// <summary>
    /// Run metadata is migrated before the null check, so it is updated even when the file has no
    /// unmapped properties at all.
    /// </summary>
    internal static void Migrate(this ProjectData projectData)
    {
        foreach (RunMetadata metadata in projectData.RunMetadata)
        {
            metadata.MigrateValues();
        }

        if (projectData.UnmappedProperties == null)
        {
            // No unmapped values left to migrate
            return;
        }

        MigrateProjectName(projectData);
        MigrateProjectType(projectData);
        MigrateAnalysisReportFields(projectData);
        MigrateCommentField(projectData);
        MigrateProjectState(projectData);
    }

    /// <summary>
    /// Returns true only for a non-blank string. A found key is removed before the blank check, so
    /// an empty or whitespace value is dropped for good. GetString throws for a JSON value that is
    /// neither a string nor null, and in that case the key stays.
    /// </summary>
    private static bool TryGetOldStringField(this ProjectData projectData, string field,
        [NotNullWhen(true)] out string? value)
    {
        value = null;
        if (projectData.UnmappedProperties == null)
        {
            // No old field to get
            return false;
        }

        if (!projectData.UnmappedProperties.TryGetValue(field, out JsonElement oldValue))
        {
            return false;
        }

        value = oldValue.GetString();
        projectData.UnmappedProperties.Remove(field);
        return value != null && !string.IsNullOrWhiteSpace(value);
    }

    /// <summary>
    /// GetBoolean accepts only JSON true or false and throws on any other kind. On success the key
    /// is removed and true is returned whatever the boolean's value.
    /// </summary>
    private static bool TryGetOldBooleanField(this ProjectData projectData, string field,
        [NotNullWhen(true)] out bool? value)
    {
        value = null;
        if (projectData.UnmappedProperties == null)
        {
            // No old field to get
            return false;
        }

        if (!projectData.UnmappedProperties.TryGetValue(field, out JsonElement oldValue))
        {
            return false;
        }

        value = oldValue.GetBoolean();
        projectData.UnmappedProperties.Remove(field);
        return true;
    }

    private static void MigrateProjectName(this ProjectData projectData)
    {
        if (projectData.TryGetOldStringField("name", out var oldName))
        {
            // A value in the "name" field means that the migration is for a legacy project file
            var sanitizedName = Regex.Replace(oldName, "[^a-zA-Z0-9\\-_]", "").Truncate(Common.ProjectName.MaxLength);
            // Only ASCII letters, digits, hyphen and underscore are kept, and the result is cut to
            // the maximum length; for example "My Project #1" becomes "MyProject1". If what
            // remains is shorter than the minimum length, a default name is used instead.
            projectData.ProjectName = sanitizedName.Length < Common.ProjectName.MinLength
                ? Common.ProjectName.CreateDefault().Value
                : new Common.ProjectName(sanitizedName).Value;
            // Any difference, whether from stripped characters or from truncation, is logged as a
            // project event attributed to the current user, so the rename shows in the history.
            if (sanitizedName != oldName)
            {
                projectData.Events.Add(new Model.ProjectEvent
                {
                    Timestamp = DateTime.UtcNow,
                    User = new Model.User
                    {
                        Id = Project.User.CurrentUser.Id,
                        Name = Project.User.CurrentUser.Name
                    },
                    Reason =
                        $"Old project name \"{oldName}\" was replaced with \"{projectData.ProjectName}\""
                });
            }
        }
    }

    /// <summary>
    /// The old type value is discarded without being read; only its key is removed.
    /// </summary>
    private static void MigrateProjectType(this ProjectData projectData)
    {
        if (projectData.UnmappedProperties == null || !projectData.UnmappedProperties.ContainsKey("type"))
        {
            // No project type value to remove
            return;
        }

        projectData.UnmappedProperties.Remove("type");
    }

    private static void MigrateCommentField(this ProjectData projectData)
    {
        if (projectData.TryGetOldStringField("comment", out var oldComment))
        {
            // Comments longer than 500 characters are cut, and the migrated comment is filed under
            // a fixed placeholder user with id "0".
            var truncatedComment = oldComment.Truncate(500);
            var newComment = new Comment(truncatedComment);
            projectData.Comments.Add(new Model.ProjectComment
            {
                Timestamp = DateTime.UtcNow,
                User = new Model.User
                {
                    Id = "0",
                    Name = "Unknown user"
                },
                Comment = newComment.Value
            });
        }
    }

    /// <summary>
    /// Each field is copied only if it is present and non-blank, and text values are cut to their
    /// model's maximum length. Emails are copied only when Email.IsInvalid does not reject them; a
    /// rejected email is lost because the helper has already removed its key.
    /// </summary>
    private static void MigrateAnalysisReportFields(this ProjectData projectData)
    {
        if (projectData.TryGetOldStringField("sampleType", out var oldSampleType))
        {
            projectData.SampleMatrix = oldSampleType.Truncate(SampleMatrix.MaxLength);
        }

        if (projectData.TryGetOldStringField("customerName", out var oldCustomerName))
        {
            projectData.AnalysisReport.CustomerName = oldCustomerName.Truncate(Name.MaxLength);
        }

        if (projectData.TryGetOldStringField("customerEmail", out var oldCustomerEmail) &&
            !Email.IsInvalid(oldCustomerEmail, out _))
        {
            projectData.AnalysisReport.CustomerEmail = oldCustomerEmail;
        }

        if (projectData.TryGetOldStringField("businessDeveloperManagerName", out var oldBdmName))
        {
            projectData.AnalysisReport.BusinessDevelopmentManagerName = oldBdmName.Truncate(Name.MaxLength);
        }

        if (projectData.TryGetOldStringField("businessDeveloperManagerEmail", out var oldBdmEmail) &&
            !Email.IsInvalid(oldBdmEmail, out _))
        {
            projectData.AnalysisReport.BusinessDevelopmentManagerEmail = oldBdmEmail;
        }

        if (projectData.TryGetOldStringField("analysisLabName", out var oldAnalysisLabName))
        {
            projectData.AnalysisReport.AnalysisLabName = oldAnalysisLabName.Truncate(AnalysisLabName.MaxLength);
        }

        if (projectData.TryGetOldStringField("analysisLabEmail", out var oldAnalysisLabEmail) &&
            !Email.IsInvalid(oldAnalysisLabEmail, out _))
        {
            projectData.AnalysisReport.AnalysisLabEmail = oldAnalysisLabEmail;
        }

        if (projectData.TryGetOldStringField("reportComment", out var oldReportComment))
        {
            projectData.AnalysisReport.ReportComment = oldReportComment.Truncate(ReportComment.MaxLength);
        }
    }

    private static void MigrateProjectState(this ProjectData projectData)
    {
        // Only a true value moves the project to Locked (finalized); false or a missing field leaves
        // the state as it is.
        if (projectData.TryGetOldBooleanField("finalized", out var oldFinalized) && oldFinalized!.Value)
        {
            projectData.ProjectState = Common.ProjectState.Locked;
        }
    }
}
