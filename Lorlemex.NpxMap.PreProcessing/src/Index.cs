/*
 * Parses one semicolon-separated row of an index list into the six typed fields of an index entry.
 */
using Lorlemex.NpxMap.Common;
// ReSharper disable RedundantCast

namespace Lorlemex.NpxMap.PreProcessing;

public readonly struct Index
{
    public IndexListVersion IndexListVersion { get; init; }
    public IndexBarcodeSet IndexBarcodeSet { get; init; }
    public IndexPlateName IndexPlate { get; init; }
    public IndexPlateVersion IndexPlateVersion { get; init; }
    public IndexBarcode IndexBarcode { get; init; }
    public IndexSequence IndexSequence { get; init; }
    
    public Index(string row)
    {
        // Only the row's ends are trimmed, not each field; an empty row yields one item and fails
        // the check below.
        var split = row.Trim().Split(';');

        if (split.Length != 6)
            throw new ExploreValidationException($"Parsing {nameof(Index)} from {nameof(row)} with {split.Length} number of items");

        IndexListVersion = new IndexListVersion(int.Parse(split[0]));
        IndexBarcodeSet = new IndexBarcodeSet(int.Parse(split[1]));
        // The third field is prefixed with IndexPlate and must then match an IndexPlateName member
        // exactly, otherwise Enum.Parse throws.
        IndexPlate = (IndexPlateName) Enum.Parse(typeof(IndexPlateName), "IndexPlate" + split[2]);
        IndexPlateVersion = new IndexPlateVersion(int.Parse(split[3]));
        IndexBarcode = new IndexBarcode(split[4]);
        IndexSequence = new IndexSequence(split[5]);
    }
}
