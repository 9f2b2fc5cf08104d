/*
 * Records a change to one run unit's annotation as a project operation. The constructor builds a
 * readable description listing which annotation fields differ between the old and new values, and
 * Apply writes the new annotation to the project. Only the new annotation is stored; the old one
 * is used only for the description.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Project;

public class RunLogAnnotationOperation : ProjectOperationBase
{
    private readonly RunUnitId _id;
    private readonly RunLogAnnotation _runLogAnnotation;

    /// <summary>
    /// Diff runs inside the base constructor call, before the fields are assigned, so it is static
    /// and takes both annotations as arguments. If nothing differs, the description ends with
    /// nothing after the colon.
    /// </summary>
    public RunLogAnnotationOperation(RunUnitId id, RunLogAnnotation runLogAnnotation,
        RunLogAnnotation oldRunLogAnnotation) : base(
        $"Updated the annotation for run unit {id}: {Diff(runLogAnnotation, oldRunLogAnnotation)}")
    {
        _id = id;
        _runLogAnnotation = runLogAnnotation;
    }

    private static string Diff(RunLogAnnotation runLogAnnotation, RunLogAnnotation oldRunLogAnnotation)
    {
        string ToYesNoString(bool value)
        {
            return !value ? "No" : "Yes";
        }

        // Changes build up as "Field: 'old' -> 'new'" entries in a fixed order, joined by
        // AddComma. For example, if only the primary cause and the rerun flag change, the result
        // is "Primary cause: 'A' -> 'B', Perform Rerun: 'No' -> 'Yes'".
        var changes = "";
        if (oldRunLogAnnotation.ManualAssessment != runLogAnnotation.ManualAssessment)
        {
            changes =
                $"{changes}Manual assessment: '{oldRunLogAnnotation.ManualAssessment.GetEnumDescription()}' -> '{runLogAnnotation.ManualAssessment.GetEnumDescription()}'";
        }

        if (oldRunLogAnnotation.PrimaryCause != runLogAnnotation.PrimaryCause)
        {
            changes =
                $"{changes}{AddComma(changes)}Primary cause: '{oldRunLogAnnotation.PrimaryCause.GetEnumDescription()}' -> '{runLogAnnotation.PrimaryCause.GetEnumDescription()}'";
        }

        if (oldRunLogAnnotation.StepFailed != runLogAnnotation.StepFailed)
        {
            changes =
                $"{changes}{AddComma(changes)}Step failed: '{oldRunLogAnnotation.StepFailed.GetEnumDescription()}' -> '{runLogAnnotation.StepFailed.GetEnumDescription()}'";
        }

        if (oldRunLogAnnotation.IncludeReason != runLogAnnotation.IncludeReason)
        {
            changes =
                $"{changes}{AddComma(changes)}Include reason: '{oldRunLogAnnotation.IncludeReason.GetEnumDescription()}' -> '{runLogAnnotation.IncludeReason.GetEnumDescription()}'";
        }

        // Comment and rerun-of are compared by their inner values through null-conditional access.
        // Two missing values therefore count as equal, and a missing value prints as empty quotes.
        if (oldRunLogAnnotation.Comment?.Value != runLogAnnotation.Comment?.Value)
        {
            changes =
                $"{changes}{AddComma(changes)}Comment: '{oldRunLogAnnotation.Comment?.Value}' -> '{runLogAnnotation.Comment?.Value}'";
        }

        if (oldRunLogAnnotation.RerunOf?.Value != runLogAnnotation.RerunOf?.Value)
        {
            changes =
                $"{changes}{AddComma(changes)}Rerun of: '{oldRunLogAnnotation.RerunOf?.Value}' -> '{runLogAnnotation.RerunOf?.Value}'";
        }

        if (oldRunLogAnnotation.PerformRerun != runLogAnnotation.PerformRerun)
        {
            changes =
                $"{changes}{AddComma(changes)}Perform Rerun: '{ToYesNoString(oldRunLogAnnotation.PerformRerun)}' -> '{ToYesNoString(runLogAnnotation.PerformRerun)}'";
        }

        return changes;
    }

    /// <summary>
    /// Returns a separator only once something has been written, so the first entry has no leading
    /// comma.
    /// </summary>
    private static string AddComma(string changes)
    {
        return !string.IsNullOrEmpty(changes) ? ", " : "";
    }


    public override void Apply(IExploreProject project)
    {
        project.SetRunLogAnnotation(_id, _runLogAnnotation);
    }
}
