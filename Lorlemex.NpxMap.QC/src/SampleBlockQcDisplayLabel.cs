namespace Lorlemex.NpxMap.QC;

/// <summary>
/// The one label a sample shows for a block: a fail wins over a warning.
/// </summary>
public enum SampleBlockQcDisplayLabel
{
    PASS,
    WARN,
    FAIL
}
