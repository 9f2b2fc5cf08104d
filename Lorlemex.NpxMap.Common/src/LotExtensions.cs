/*
 * Queries a Lot's assays in several ways. It finds the distinct blocks and the non-control assays
 * of one block filtered by AssaySelection. It also finds the single control assays of a block,
 * counts by AssayCategory, CV assay membership and a lookup keyed by LorlemexId.
 */
namespace Lorlemex.NpxMap.Common
{
    public static class LotExtensions
    {
        /// <summary>
        /// Blocks are taken from control assays only, so a block without a control assay is not
        /// listed.
        /// </summary>
        public static IEnumerable<Block> DistinctBlocks(this Lot lot) =>
            lot.ControlAssays().Select(x => x.Block).Distinct();

        // AssayCategory can be equal to AssayCategory.Included, AssayCategory.Excluded or AssayCategory.NotInProduct
        // AssaySelection can be equal to IncludedOnly if only category AssayCategory.Included are included
        // AllInProduct if only category AssayCategory.NotInProduct are excluded

        public static IEnumerable<Assay> NonControlAssays(this Lot lot, Block block, AssaySelection selection = AssaySelection.IncludedOnly)
        {
            // Filtering is deferred: the block filter runs first, then the selection.
            // AllWithCounts and any unlisted selection return every assay in the block.
            var assays = lot.Assays.Where(assay => assay.Block == block);
            return selection switch
            {
                AssaySelection.IncludedOnly => assays.Where(assay => assay.AssayCategory == AssayCategory.Included),
                AssaySelection.AllInProduct => assays.Where(assay => assay.AssayCategory != AssayCategory.NotInProduct),
                AssaySelection.AllWithCounts => assays,
                _ => assays,
            };
        }

        /// <summary>
        /// Single throws InvalidOperationException when the block has none of these controls or
        /// more than one. ExtensionControl and IncubationControl behave the same way.
        /// </summary>
        public static ControlAssay AmplificationControl(this Lot lot, Block block) =>
            lot.AmplificationControls.Single(x => x.Block == block);

        public static ControlAssay ExtensionControl(this Lot lot, Block block) =>
            lot.ExtensionControls.Single(x => x.Block == block);

        public static ControlAssay IncubationControl(this Lot lot, Block block) =>
            lot.IncubationControls.Single(x => x.Block == block);


        /// <summary>
        /// The counts use AllAssays, whereas NonControlAssays filters Assays. Each call enumerates
        /// it again.
        /// </summary>
        public static int GetNumberOfIncluded(this Lot lot)
            => lot.AllAssays().Count(a => a.AssayCategory == AssayCategory.Included);

        public static int GetNumberOfExcluded(this Lot lot)
            => lot.AllAssays().Count(a => a.AssayCategory == AssayCategory.Excluded);

        public static int GetNumberOfNotInProduct(this Lot lot)
            => lot.AllAssays().Count(a => a.AssayCategory == AssayCategory.NotInProduct);

        /// <summary>
        /// Tests membership in CVAssays by AssayName.
        /// </summary>
        public static bool IsCVAssay(this Lot lot, AssayName assayName) =>
                lot.CVAssays.Contains(assayName);

        /// <summary>
        /// ToDictionary throws if two assays share a LorlemexId.
        /// </summary>
        public static Dictionary<LorlemexId, Assay> GetAssayLookup(this Lot lot) =>
            lot.AllAssays().ToDictionary(assay => assay.LorlemexId, assay => assay);
    }
}
