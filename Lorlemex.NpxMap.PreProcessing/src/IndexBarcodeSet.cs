/*
 * Represents a non-negative index barcode set number whose equality, hash and string form come
 * solely from its integer.
 */
namespace Lorlemex.NpxMap.PreProcessing;

using System;
using Lorlemex.NpxMap.Common;

public readonly struct IndexBarcodeSet : IEquatable<IndexBarcodeSet>
{
    public int Value { get; init; }

    /// <summary>
    /// Only negative values are rejected, with ExploreValidationException; zero passes, and
    /// ToString of 12 gives "12".
    /// </summary>
    public IndexBarcodeSet(int value)
    {
        if (value < 0)
        {
            throw new ExploreValidationException($"Creating IndexBarcodeSet with a value of {value}");
        }

        this.Value = value;
    }

    /// <summary>
    /// Compares Value alone, consistent with GetHashCode, so equal sets land together in hashed
    /// collections.
    /// </summary>
    public bool Equals(IndexBarcodeSet other) => this.Value.Equals(other.Value);

    public override bool Equals(object? obj) =>
        obj is IndexBarcodeSet other && this.Equals(other);

    public static bool operator ==(IndexBarcodeSet o1, IndexBarcodeSet o2) => o1.Value.Equals(o2.Value);

    public static bool operator !=(IndexBarcodeSet o1, IndexBarcodeSet o2) => !o1.Value.Equals(o2.Value);

    public override int GetHashCode() => this.Value.GetHashCode();

    public override string ToString() => this.Value.ToString();
}
