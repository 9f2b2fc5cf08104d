namespace Lorlemex.NpxMap.Common;

/// <summary>
/// The index plates: 1 to 4 for Explore 3072, A and B for Explore HT and Reveal.
/// </summary>
public enum IndexPlateName
{
    IndexPlate1,
    IndexPlate2,
    IndexPlate3,
    IndexPlate4,
    IndexPlateA,
    IndexPlateB,
    None,
}
