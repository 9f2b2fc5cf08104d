/*
 * Bundles forward, reverse and index barcodes into one immutable value.
 */
namespace Lorlemex.NpxMap.PreProcessing;

using Lorlemex.NpxMap.Common;

public readonly record struct BarcodeRecord(
    ForwardBarcode ForwardBarcode,
    ReverseBarcode ReverseBarcode,
    IndexBarcode IndexBarcode);
