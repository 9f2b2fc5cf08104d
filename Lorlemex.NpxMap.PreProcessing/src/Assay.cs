/*
 * Parses one semicolon-separated row into an immutable assay record of nine fields: two integers,
 * six sequence or barcode values and a type keyword. A row with the wrong field count, or with an
 * unknown type keyword, throws ExploreValidationException. Non-numeric integer fields make
 * int.Parse throw its own exception.
 */
namespace Lorlemex.NpxMap.PreProcessing;

using System;
using System.Linq;
using System.Text.Json;

using Common;

public readonly struct Assay
{
    public AssayListVersion AssayListVersion { get; init; }
    public AssayBarcodeSet AssayBarcodeSet { get; init; }
    public ForwardBarcode ForwardBarcode { get; init; }
    public ForwardSequence ForwardSequence { get; init; }
    public ReverseBarcode ReverseBarcode { get; init; }
    public ReverseSequence ReverseSequence { get; init; }
    public HybsiteSequence HybsiteSequence { get; init; }
    public LoopSequence LoopSequence { get; init; }
    public AssayType AssayType { get; init; }

	public Assay(string row)
	{
        const int N_ITEMS = 9;
        // Trim only strips whitespace around the whole row, so a trailing newline is harmless, but
        // single fields keep their spaces; empty fields such as "a;;b" still count.
        string[] items = row.Trim().Split(';');

        if (items.Length != N_ITEMS)
        {
            throw new ExploreValidationException(
                $"Parsing {nameof(Assay)} from {nameof(row)} with {items.Length} number of items"
            );
        }

        AssayListVersion = new(int.Parse(items[0]));
        AssayBarcodeSet = new(int.Parse(items[1]));
        this.ForwardBarcode = new(items[2]);
        ForwardSequence = new(items[3]);
        this.ReverseBarcode = new(items[4]);
        ReverseSequence = new(items[5]);
        HybsiteSequence = new(items[6]);
        LoopSequence = new(items[7]);
        string assayType = items[8];
        // Matching is exact and case-sensitive, so "Assay" or " assay" throws.
        AssayType = assayType switch
        {
            "assay" => AssayType.Assay,
            "control" => AssayType.Control,
            "pss" => AssayType.ProductSpecificSequence,
            _ => throw new ExploreValidationException($"Parsing {nameof(AssayType)} from {assayType}"),
        };
    }
}
