/*
 * Parses a sample index label made of an i and four digits into a version digit and a position,
 * and formats it back into the same form. Equality and hashing use both parts, so labels that
 * differ only in version are distinct.
 */
namespace Lorlemex.NpxMap.PreProcessing;

using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Lorlemex.NpxMap.Common;

public readonly partial struct IndexBarcode : IEquatable<IndexBarcode>
{
    public int Version { get; }

    public int Position { get; }

    // Regex with one digit V defining the version following by exactly three digits P defining the position,
    // from i1001 to i9384. Example: "i1008" means Version 1, Position 8. "i9002" means Version 9, Position 2.
    [GeneratedRegex("^i[0-9]{4}$")]
    private static partial Regex Regex();

    public IndexBarcode(string sampleIndex)
    {
        if (!Regex().IsMatch(sampleIndex))
        {
            throw new ExploreValidationException("Unexpected format of IndexBarcode: " + sampleIndex);
        }

        // The regex has already guaranteed five characters, so the version is the single digit
        // after the i and the remaining three digits form the position; for "i1008", Version is 1
        // and "008" parses to 8.
        this.Version = int.Parse(sampleIndex.Substring(1, 1), CultureInfo.InvariantCulture);
        int position = int.Parse(sampleIndex.Substring(2, sampleIndex.Length - 2), CultureInfo.InvariantCulture);
        // Check barcode position is within range [1; 384]
        if (position < 1 || position > 384)
        {
            throw new ExploreValidationException("Value " + sampleIndex + " is out of range [1; 384]");
        }

        this.Position = position;
    }

    public bool Equals(IndexBarcode other)
    {
        if (!this.Version.Equals(other.Version))
        {
            return false;
        }

        return this.Position.Equals(other.Position);
    }

    public override bool Equals(object? obj) =>
        obj is IndexBarcode other && this.Equals(other);

    public static bool operator ==(IndexBarcode o1, IndexBarcode o2)
    {
        if (!o1.Version.Equals(o2.Version))
        {
            return false;
        }

        return o1.Position.Equals(o2.Position);
    }

    public static bool operator !=(IndexBarcode o1, IndexBarcode o2)
    {
        if (!o1.Version.Equals(o2.Version))
        {
            return true;
        }

        return !o1.Position.Equals(o2.Position);
    }

    public override int GetHashCode() => HashCode.Combine(this.Version.GetHashCode(), this.Position.GetHashCode());

    /// <summary>
    /// Position is zero-padded to three digits, so Version 9 with Position 2 prints as "i9002",
    /// reproducing the label that was parsed.
    /// </summary>
    public override string ToString() => $"i{this.Version}{Position:D3}";
}
