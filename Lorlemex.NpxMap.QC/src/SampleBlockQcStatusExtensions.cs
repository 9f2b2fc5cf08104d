/*
 * Turns a sample's combined QC status flags into pass, warning and fail verdicts and into the
 * separate warn, fail and display-label enums. IsFailed ORs five failure checks, while
 * ToSampleBlockQcFail and ToSampleBlockQcDisplayLabel build on those checks and on
 * ToSampleBlockQcWarn. Each converter maps NA and empty results explicitly.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC;

public static class SampleBlockQcStatusExtensions
{
    /// <summary>
    /// Checks every defined value of the enum, keeps those whose bits lie inside the Warning mask,
    /// skips NA and values containing the PASS bits, and returns true if the status has any
    /// remaining value set.
    /// </summary>
    public static bool HasWarning(this SampleBlockQcStatus sampleBlockQcStatus) =>
        Enum.GetValues(sampleBlockQcStatus.GetType()).Cast<Enum>()
            .Where(SampleBlockQcStatus.Warning.HasFlag)
            .Any(x => !x.Equals(SampleBlockQcStatus.NA)
                      && !x.HasFlag(SampleBlockQcStatus.PASS)
                      && sampleBlockQcStatus.HasFlag(x));

    public static bool IsFailed(this SampleBlockQcStatus sampleBlockQcStatus) =>
        sampleBlockQcStatus.IsInternalCtrlQcFailed()
        || sampleBlockQcStatus.IsNcQcFailed()
        || sampleBlockQcStatus.IsPcQcFailed()
        || sampleBlockQcStatus.IsIndexQcFailed()
        || sampleBlockQcStatus.IsLowIncCtrlRatioFailed();

    /// <summary>
    /// Fails only when all three controls deviate, each either high or low; one or two deviating
    /// controls do not fail this check. Example: HighDeviateExtCtrl with LowDeviateAmpCtrl alone
    /// gives false.
    /// </summary>
    public static bool IsPcQcFailed(this SampleBlockQcStatus sampleBlockQcStatus) =>
        (sampleBlockQcStatus.HasFlag(SampleBlockQcStatus.HighDeviateExtCtrl)
         || sampleBlockQcStatus.HasFlag(SampleBlockQcStatus.LowDeviateExtCtrl))
        && (sampleBlockQcStatus.HasFlag(SampleBlockQcStatus.HighDeviateAmpCtrl)
            || sampleBlockQcStatus.HasFlag(SampleBlockQcStatus.LowDeviateAmpCtrl))
        && (sampleBlockQcStatus.HasFlag(SampleBlockQcStatus.HighDeviateIncCtrl)
            || sampleBlockQcStatus.HasFlag(SampleBlockQcStatus.LowDeviateIncCtrl));

    /// <summary>
    /// The bitwise AND is nonzero when any bit of the mask is set, unlike HasFlag, which needs all
    /// of them; for the three-flag mask in IsInternalCtrlQcFailed one low control is enough.
    /// </summary>
    public static bool IsIndexQcFailed(this SampleBlockQcStatus sampleBlockQcStatus) =>
        (sampleBlockQcStatus & SampleBlockQcStatus.MissingSampleIndex) > 0;

    public static bool IsInternalCtrlQcFailed(this SampleBlockQcStatus sampleBlockQcStatus)=>
        (sampleBlockQcStatus & (SampleBlockQcStatus.LowAmpCtrlFail | SampleBlockQcStatus.LowExtCtrlFail | SampleBlockQcStatus.LowIncCtrlFail)) > 0;

    public static bool IsNcQcFailed(this SampleBlockQcStatus sampleBlockQcStatus)=>
        (sampleBlockQcStatus & SampleBlockQcStatus.SampleInsteadOfNegativeControlOrEmptyFail)>0;
    
    public static bool IsLowIncCtrlRatioFailed(this SampleBlockQcStatus sampleBlockQcStatus) =>
        (sampleBlockQcStatus & SampleBlockQcStatus.LowIncCtrlRatioFail ) > 0;


    /// <summary>
    /// Warnings are reported only for SampleType.Sample; other types and an NA status give NA. The
    /// four warning flags are copied one by one, and when none is set the result is PASS rather
    /// than NA.
    /// </summary>
    public static SampleBlockQcWarn ToSampleBlockQcWarn(this SampleBlockQcStatus sampleBlockQcStatus, SampleType sampleType)
    {
        if (sampleType != SampleType.Sample || sampleBlockQcStatus == SampleBlockQcStatus.NA)
            return SampleBlockQcWarn.NA;
        var sampleBlockQcWarn = SampleBlockQcWarn.NA;
        if (sampleBlockQcStatus.HasFlag(SampleBlockQcStatus.LowIncCtrlWarning))
            sampleBlockQcWarn |= SampleBlockQcWarn.LowIncCtrlWarning;
        if (sampleBlockQcStatus.HasFlag(SampleBlockQcStatus.LowAmpCtrlWarning))
            sampleBlockQcWarn |= SampleBlockQcWarn.LowAmpCtrlWarning;
        if (sampleBlockQcStatus.HasFlag(SampleBlockQcStatus.LowExtCtrlWarning))
            sampleBlockQcWarn |= SampleBlockQcWarn.LowExtCtrlWarning;
        if (sampleBlockQcStatus.HasFlag(SampleBlockQcStatus.LowIncCtrlRatioWarning))
            sampleBlockQcWarn |= SampleBlockQcWarn.LowIncCtrlRatioWarning;
        
        return sampleBlockQcWarn== SampleBlockQcWarn.NA ? SampleBlockQcWarn.PASS : sampleBlockQcWarn;
    }

    public static SampleBlockQcFail ToSampleBlockQcFail(this SampleBlockQcStatus sampleBlockQcStatus)
    {
        // Statuses numerically at or below PASS are cast straight across, so NA and PASS must keep
        // matching values in both enums.
        if ((uint)sampleBlockQcStatus <= (uint)SampleBlockQcStatus.PASS) //relies on shared bits at NA and PASS
            return (SampleBlockQcFail)sampleBlockQcStatus;

        var sampleBlockQcFail = SampleBlockQcFail.NA;
        if (sampleBlockQcStatus.HasFlag(SampleBlockQcStatus.MissingSampleIndex))
            sampleBlockQcFail |= SampleBlockQcFail.MissingSampleIndex;
        if (sampleBlockQcStatus.HasFlag(SampleBlockQcStatus.LowIncCtrlFail))
            sampleBlockQcFail |= SampleBlockQcFail.LowIncCtrlFail;
        if (sampleBlockQcStatus.HasFlag(SampleBlockQcStatus.LowAmpCtrlFail))
            sampleBlockQcFail |= SampleBlockQcFail.LowAmpCtrlFail;
        if (sampleBlockQcStatus.HasFlag(SampleBlockQcStatus.LowExtCtrlFail))
            sampleBlockQcFail |= SampleBlockQcFail.LowExtCtrlFail;
        // The deviating-control fail is added only when IsPcQcFailed holds, so single deviation
        // flags do not carry over to the fail enum.
        if (sampleBlockQcStatus.IsPcQcFailed())
            sampleBlockQcFail |= SampleBlockQcFail.DeviatingInternalCtrlFail;
        if (sampleBlockQcStatus.HasFlag(SampleBlockQcStatus.SampleInsteadOfNegativeControlOrEmptyFail))
            sampleBlockQcFail |= SampleBlockQcFail.SampleInsteadOfNegativeControlOrEmptyFail;
        if (sampleBlockQcStatus.HasFlag(SampleBlockQcStatus.LowIncCtrlRatioFail))
            sampleBlockQcFail |= SampleBlockQcFail.LowIncCtrlRatioFail;
        
        return sampleBlockQcFail== SampleBlockQcFail.NA ? SampleBlockQcFail.PASS : sampleBlockQcFail;
    }

    public static SampleBlockQcDisplayLabel ToSampleBlockQcDisplayLabel(this SampleBlockQcStatus sampleBlockQcStatus, SampleType sampleType)
    {
        // Failure takes precedence over warnings; a status that both fails and warns is labelled
        // FAIL.
        if (sampleBlockQcStatus.IsFailed()) return SampleBlockQcDisplayLabel.FAIL;
    
        // Compares the warn value numerically, so any warn value greater than PASS shows WARN.
        if (sampleBlockQcStatus.ToSampleBlockQcWarn(sampleType) > SampleBlockQcWarn.PASS)
            return SampleBlockQcDisplayLabel.WARN;

        return SampleBlockQcDisplayLabel.PASS;
    }
}
