namespace Lorlemex.NpxMap.QC;

/// <summary>
/// Warnings of a SAMPLE in one block, as exported in the SampleBlockQCWarn column.
/// </summary>
[Flags]
public enum SampleBlockQcWarn
{
    NA = 0,
    PASS = 1,
    LowIncCtrlWarning = 2,
    LowAmpCtrlWarning = 4,
    LowExtCtrlWarning = 8,
    LowIncCtrlRatioWarning = 16
}
