namespace Lorlemex.NpxMap.Common;

/// <summary>
/// The version of the index barcodes on an index plate.
/// </summary>
public readonly record struct IndexPlateVersion(int Value);
