namespace Lorlemex.NpxMap.Common;

/// <summary>
/// How NPX values are normalized: against the plate controls or by the intensity (median) of the
/// samples.
/// </summary>
public enum NormalizationType
{
    PlateControl,
    Intensity,
}
