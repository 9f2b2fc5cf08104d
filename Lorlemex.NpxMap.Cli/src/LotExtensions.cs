/*
 * Gives a lot's display name, which is its first distinct block for Explore HT and its panel
 * otherwise.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

public static class LotExtensions
{
    public static string BlockName(this Lot lot) => lot.DistinctBlocks().FirstOrDefault().ToString();

    public static string PanelOrBlockName(this Lot lot, ProductType productType) =>
        productType switch
        {
            ProductType.ExploreHT => lot.BlockName(),
            _ => lot.Panel.ToString(),
        };
}
