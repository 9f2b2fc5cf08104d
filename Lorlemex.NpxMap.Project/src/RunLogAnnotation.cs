/*
 * Holds the manual assessment of a run unit, which RunUnitExtensions copies field by field into
 * each exported row, and compares two annotations by value over all seven properties.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Project;

public class RunLogAnnotation
{
    public ManualAssessment ManualAssessment { get; set; }
    public PrimaryCause PrimaryCause { get; set; }
    public StepFailed StepFailed { get; set; }
    public IncludeReason IncludeReason { get; set; }
    public bool PerformRerun { get; set; }
    public RunAnnotationComment? Comment { get; set; }
    public PlateId? RerunOf { get; set; }

    /// <summary>
    /// Copies each property into a new instance, so later setter calls on either object leave the
    /// other unchanged.
    /// </summary>
    public RunLogAnnotation Copy()
    {
        return new RunLogAnnotation()
        {
            ManualAssessment = ManualAssessment,
            PrimaryCause = PrimaryCause,
            StepFailed = StepFailed,
            IncludeReason = IncludeReason,
            PerformRerun = PerformRerun,
            Comment = Comment,
            RerunOf = RerunOf
        };
    }

    /// <summary>
    /// Delegates to Equals on the left operand, so a null left side throws NullReferenceException,
    /// while a null right side yields false.
    /// </summary>
    public static bool operator ==(RunLogAnnotation o1, RunLogAnnotation o2)
    {
        return o1.Equals(o2);
    }

    public static bool operator !=(RunLogAnnotation o1, RunLogAnnotation o2)
    {
        return !o1.Equals(o2);
    }

    public override bool Equals(object? obj)
    {
        return obj is RunLogAnnotation other
               && ManualAssessment == other.ManualAssessment
               && PrimaryCause == other.PrimaryCause
               && StepFailed == other.StepFailed
               && IncludeReason == other.IncludeReason
               && PerformRerun == other.PerformRerun
               && EqualityComparer<RunAnnotationComment?>.Default.Equals(Comment, other.Comment)
               && EqualityComparer<PlateId?>.Default.Equals(RerunOf, other.RerunOf);
    }

    /// <summary>
    /// Hashes the same seven properties Equals compares, so equal annotations hash alike; because
    /// every property has a setter, changing one while used as a key loses the entry.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(ManualAssessment,
            PrimaryCause,
            StepFailed,
            IncludeReason,
            PerformRerun,
            Comment,
            RerunOf);
    }
}
