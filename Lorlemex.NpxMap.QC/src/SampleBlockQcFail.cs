namespace Lorlemex.NpxMap.QC;

/// <summary>
/// Fails of a sample in one block, as exported in the SampleBlockQCFail column.
/// </summary>
[Flags]
public enum SampleBlockQcFail
{
    NA = 0,
    PASS = 1,
    MissingSampleIndex = 2,
    LowIncCtrlFail = 4,
    LowAmpCtrlFail = 8,
    LowExtCtrlFail = 16,
    DeviatingInternalCtrlFail = 32,
    SampleInsteadOfNegativeControlOrEmptyFail = 64,
    LowIncCtrlRatioFail = 128
}
