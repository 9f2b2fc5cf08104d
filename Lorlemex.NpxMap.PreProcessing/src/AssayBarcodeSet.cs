/*
 * Wraps a non-negative integer barcode set number and translates it to a Panel according to the
 * product type. Equality, hashing and the text form all come from the integer alone, so two
 * instances holding the same number are interchangeable as dictionary keys.
 */
namespace Lorlemex.NpxMap.PreProcessing;

using System;
using Lorlemex.NpxMap.Common;

public readonly struct AssayBarcodeSet : IEquatable<AssayBarcodeSet>
{
    public int Value { get; init; }

    /// <summary>
    /// Zero is accepted; only values below zero raise ExploreValidationException.
    /// </summary>
    public AssayBarcodeSet(int value)
    {
        if (value < 0)
        {
            throw new ExploreValidationException($"Creating AssayBarcodeSet with a value of {value}");
        }

        this.Value = value;
    }

    /// <summary>
    /// Explore 3072 has no mapping and always throws. Explore HT maps 1 to 8 onto Block_1 to
    /// Block_8, so 0 or 9 throw PreProcessingException. Reveal accepts only 1, and any other
    /// product throws.
    /// </summary>
    public Panel GetPanel(ProductType product) => product switch
    {
        ProductType.Explore3072 => throw new PreProcessingException($"Converting AssayBarcodeSet to Panel for Explore 3072"),
        ProductType.ExploreHT => this.Value switch
        {
            1 => Panel.Block_1,
            2 => Panel.Block_2,
            3 => Panel.Block_3,
            4 => Panel.Block_4,
            5 => Panel.Block_5,
            6 => Panel.Block_6,
            7 => Panel.Block_7,
            8 => Panel.Block_8,
            _ => throw new PreProcessingException($"Converting AssayBarcodeSet {this.Value} to Explore HT block"),
        },
        ProductType.Reveal => this.Value switch
        {
            1 => Panel.Reveal,
            _ => throw new PreProcessingException($"Converting AssayBarcodeSet {this.Value} to Reveal panel"),
        },
        _ => throw new PreProcessingException($"Converting AssayBarcodeSet to panel/block for product {product}"),
    };

    public bool Equals(AssayBarcodeSet other) => this.Value.Equals(other.Value);

    public override bool Equals(object? obj) =>
        obj is AssayBarcodeSet other && this.Equals(other);

    public static bool operator ==(AssayBarcodeSet o1, AssayBarcodeSet o2) => o1.Value.Equals(o2.Value);

    public static bool operator !=(AssayBarcodeSet o1, AssayBarcodeSet o2) => !o1.Value.Equals(o2.Value);

    public override int GetHashCode() => this.Value.GetHashCode();

    public override string ToString() => this.Value.ToString();
}
