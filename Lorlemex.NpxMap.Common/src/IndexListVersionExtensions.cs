/*
 * Maps an index list version number to the product type and the index plate version it belongs to,
 * raising ExploreException for version 0 and for any value without a case.
 */
namespace Lorlemex.NpxMap.Common;

public static class IndexListVersionExtensions
{
    public static ProductType GetProductType(this IndexListVersion version)
    {
        // Versions 2 and 5 both give ExploreHT, while 4 and any other unlisted value fall through
        // to the throwing default arm.
        return version.Value switch
        {
            0 => throw new ExploreException("Index list version 0 is no longer supported"),
            1 => ProductType.Explore3072,
            2 => ProductType.ExploreHT,
            3 => ProductType.Reveal,
            5 => ProductType.ExploreHT,
            _ => throw new ExploreException(
                $"There is no product type for index list version {version.Value}"
            ),
        };
    }

    public static IndexPlateVersion GetIndexPlateVersion(this IndexListVersion version)
    {
        // Only version 5 yields plate version 2; versions 1, 2 and 3 all yield 1.
        return version.Value switch
        {
            0 => throw new ExploreException("Index list version 0 is no longer supported"),
            1 => new IndexPlateVersion(1),
            2 => new IndexPlateVersion(1),
            3 => new IndexPlateVersion(1),
            5 => new IndexPlateVersion(2),
            _ => throw new ExploreException(
                $"There is no index plate version for index list version {version.Value}"
            ),
        };
    }
}
