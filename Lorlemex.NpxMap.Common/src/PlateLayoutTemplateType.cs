namespace Lorlemex.NpxMap.Common;

/// <summary>
/// The plate layout templates the products offer; Explore HT has one per index plate.
/// </summary>
public enum PlateLayoutTemplateType
{
    Explore3072,
    ExploreHTIndexPlateA,
    ExploreHTIndexPlateB,
    Reveal,
}
