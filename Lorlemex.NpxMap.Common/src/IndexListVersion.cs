namespace Lorlemex.NpxMap.Common;

/// <summary>
/// The version of the sample index list a run unit was indexed with (run_metadata
/// sampleIndexVersion / indexListVersion).
/// </summary>
public readonly record struct IndexListVersion(int Value);
