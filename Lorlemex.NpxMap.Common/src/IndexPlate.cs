/*
 * Holds an index plate's product, name and version as a value, and maps product and plate version
 * to an index list version; the second constructor takes product and plate version from an index
 * list version instead.
 */
namespace Lorlemex.NpxMap.Common;

public readonly record struct IndexPlate
{
    public IndexPlate(ProductType product, IndexPlateName name, IndexPlateVersion version)
    {
        this.ProductType = product;
        this.Name = name;
        this.Version = version;
    }

    public IndexPlate(IndexPlateName name, IndexListVersion indexListVersion) :
        this(indexListVersion.GetProductType(), name, indexListVersion.GetIndexPlateVersion())
    {
    }

    public ProductType ProductType { get; }

    public IndexPlateName Name { get; }

    public IndexPlateVersion Version { get; }

    /// <summary>
    /// Explore3072 gives 1 and Reveal gives 3 whatever the plate version; ExploreHT plate version 1
    /// gives 2 and version 2 gives 5; any other ExploreHT version or product throws
    /// ExploreException.
    /// </summary>
    public IndexListVersion GetIndexListVersion() => this.ProductType switch
    {
        ProductType.Explore3072 => new(1),
        ProductType.ExploreHT => this.Version.Value switch
        {
            1 => new IndexListVersion(2),
            2 => new IndexListVersion(5),
            var version => throw new ExploreException(
                $"No index list version for product {nameof(ProductType.ExploreHT)} and index plate version {version}"),
        },
        ProductType.Reveal => new(3),
        var product => throw new ExploreException($"No index list version for product {product}"),
    };
}
