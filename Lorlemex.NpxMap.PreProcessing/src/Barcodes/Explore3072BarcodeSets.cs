/*
 * Registers the barcode tables by set number. Assay set 1 maps to one assay table, and index sets
 * 1 to 4 map to four plate tables. Each entry stores the Lazy itself, so no list is built until it
 * is read.
 */
namespace Lorlemex.NpxMap.PreProcessing.Barcodes;

internal static class Explore3072BarcodeSets
{
    internal static Dictionary<AssayBarcodeSet, Lazy<List<Assay>>> AssayBarcodeSets =
        new()
        {
            { new AssayBarcodeSet(1), Explore3072AssayBarcodes.Assays }
        };
    
    internal static Dictionary<IndexBarcodeSet, Lazy<List<Index>>> IndexBarcodeSets =
        new()
        {
            { new IndexBarcodeSet(1), Explore3072IndexPlate1IndexBarcodes.Indices },
            { new IndexBarcodeSet(2), Explore3072IndexPlate2IndexBarcodes.Indices },
            { new IndexBarcodeSet(3), Explore3072IndexPlate3IndexBarcodes.Indices },
            { new IndexBarcodeSet(4), Explore3072IndexPlate4IndexBarcodes.Indices }
        };
}
