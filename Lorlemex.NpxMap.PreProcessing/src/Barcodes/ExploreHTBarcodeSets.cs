/*
 * Two static registries pair each numbered barcode set with a lazily built list, so no list is
 * built until a caller reads its Value.
 */
namespace Lorlemex.NpxMap.PreProcessing.Barcodes;

internal static class ExploreHTBarcodeSets
{
	/// <summary>
	/// Assay sets 1 to 8 each map to the Assays list of the block class with the same number.
	/// </summary>
	internal static Dictionary<AssayBarcodeSet, Lazy<List<Assay>>> AssayBarcodeSets = new()
		{
			{ new(1), ExploreHTBlock1AssayBarcodes.Assays },
			{ new(2), ExploreHTBlock2AssayBarcodes.Assays },
			{ new(3), ExploreHTBlock3AssayBarcodes.Assays },
			{ new(4), ExploreHTBlock4AssayBarcodes.Assays },
			{ new(5), ExploreHTBlock5AssayBarcodes.Assays },
			{ new(6), ExploreHTBlock6AssayBarcodes.Assays },
			{ new(7), ExploreHTBlock7AssayBarcodes.Assays },
			{ new(8), ExploreHTBlock8AssayBarcodes.Assays }
		};

	/// <summary>
	/// Index sets 1 and 2 map to the V1 plate lists (A, then B), and 3 and 4 map to the V2 lists in
	/// the same order.
	/// </summary>
	internal static Dictionary<IndexBarcodeSet, Lazy<List<Index>>> IndexBarcodeSets = new()
		{
			{ new(1), ExploreHTIndexPlateAV1IndexBarcodes.Indices },
			{ new(2), ExploreHTIndexPlateBV1IndexBarcodes.Indices },
			{ new(3), ExploreHTIndexPlateAV2IndexBarcodes.Indices },
			{ new(4), ExploreHTIndexPlateBV2IndexBarcodes.Indices },
		};
}
