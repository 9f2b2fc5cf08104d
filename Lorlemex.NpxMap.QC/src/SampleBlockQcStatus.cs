namespace Lorlemex.NpxMap.QC;

/// <summary>
/// Every QC result of one sample in one block. The checks OR their flags in; OK (no flag) becomes
/// PASS at the end. NA and PASS share their values with SampleBlockQcWarn and SampleBlockQcFail,
/// and every other flag lies above PASS.
/// </summary>
[Flags]
public enum SampleBlockQcStatus
{
    NA = 0,
    OK = 0,
    PASS = 1,
    MissingSampleIndex = 1 << 1,
    LowIncCtrlFail = 1 << 2,
    LowAmpCtrlFail = 1 << 3,
    LowExtCtrlFail = 1 << 4,
    HighDeviateIncCtrl = 1 << 5,
    LowDeviateIncCtrl = 1 << 6,
    HighDeviateAmpCtrl = 1 << 7,
    LowDeviateAmpCtrl = 1 << 8,
    HighDeviateExtCtrl = 1 << 9,
    LowDeviateExtCtrl = 1 << 10,
    SampleInsteadOfNegativeControlOrEmptyFail = 1 << 11,
    LowIncCtrlRatioFail = 1 << 12,
    LowIncCtrlWarning = 1 << 13,
    LowAmpCtrlWarning = 1 << 14,
    LowExtCtrlWarning = 1 << 15,
    LowIncCtrlRatioWarning = 1 << 16,

    /// <summary>
    /// All warning flags.
    /// </summary>
    Warning = LowIncCtrlWarning | LowAmpCtrlWarning | LowExtCtrlWarning | LowIncCtrlRatioWarning
}
