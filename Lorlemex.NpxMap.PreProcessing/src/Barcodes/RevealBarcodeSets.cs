namespace Lorlemex.NpxMap.PreProcessing.Barcodes;

/// <summary>
/// Maps the Reveal set numbers to their tables. Reveal has one assay set, 1, and one index set, 1:
/// index plate A (plate version 1) read with sample index list version 3, so its indices are the
/// plate A sequences named i3001 to i3096.
/// </summary>
internal static class RevealBarcodeSets
{
    internal static Dictionary<AssayBarcodeSet, Lazy<List<Assay>>> AssayBarcodeSets =
        new()
        {
            { new AssayBarcodeSet(1), RevealAssayBarcodes.Assays }
        };

    internal static Dictionary<IndexBarcodeSet, Lazy<List<Index>>> IndexBarcodeSets =
        new()
        {
            {
                new IndexBarcodeSet(1), new Lazy<List<Index>>(() => ExploreHTIndexPlateAV1IndexBarcodes.Indices.Value
                    .Select(i => new Index($"3;1;A;1;i3{i.IndexBarcode.Position:D3};{i.IndexSequence}"))
                    .ToList())
            }
        };
}
