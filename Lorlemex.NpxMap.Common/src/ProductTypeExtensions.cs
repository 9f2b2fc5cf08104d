/*
 * Lists the plate layout templates for a ProductType: one for Explore3072 or Reveal, and two, for
 * index plates A and B, for ExploreHT. Unlisted types throw InvalidOperationException.
 */
namespace Lorlemex.NpxMap.Common
{
    public static class ProductTypeExtensions
    {
        /// <summary>
        /// Each call builds a new list of new templates.
        /// </summary>
        public static List<PlateLayoutTemplate> GetPlateLayoutTemplates(this ProductType productType)
            => productType switch
            {
                ProductType.Explore3072 =>
                [
                    new(PlateLayoutTemplateType.Explore3072),
                ],
                ProductType.ExploreHT =>
                [
                    new(PlateLayoutTemplateType.ExploreHTIndexPlateA),
                    new(PlateLayoutTemplateType.ExploreHTIndexPlateB)
                ],
                ProductType.Reveal =>
                [
                    new(PlateLayoutTemplateType.Reveal),
                ],
                _ => throw new InvalidOperationException($"Unknown {nameof(ProductType)} {productType}"),
            };
    }

}
