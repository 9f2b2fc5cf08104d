/*
 * Validates and carries a nine-letter hybridisation site sequence built only from A, T, C and G,
 * with equality and hashing taken from the string.
 */
namespace Lorlemex.NpxMap.PreProcessing;

using System;
using System.Text.RegularExpressions;
using Lorlemex.NpxMap.Common;

public readonly partial struct HybsiteSequence : IEquatable<HybsiteSequence>
{
    public string Value { get; }

    // Typically "GCACGTGCA" for Explore sequences, but accept also arbitrary combinations of A,T,C,G)
    [GeneratedRegex("^[ATCG]{9}$")]
    private static partial Regex Regex();

    /// <summary>
    /// Both ends of the pattern are anchored, so a matching sequence surrounded by other text,
    /// lowercase input, or eight letters such as "GCACGTGC" raises ExploreValidationException; null
    /// makes IsMatch throw ArgumentNullException.
    /// </summary>
    public HybsiteSequence(string value)
    {
        if (!Regex().IsMatch(value))
        {
            throw new ExploreValidationException("Unexpected format of HybsiteSequence: " + value);
        }

        this.Value = value;
    }

    public bool Equals(HybsiteSequence other) => this.Value == other.Value;

    public override bool Equals(object? obj) =>
        obj is HybsiteSequence other && this.Equals(other);

    public static bool operator ==(HybsiteSequence o1, HybsiteSequence o2) => o1.Value == o2.Value;

    public static bool operator !=(HybsiteSequence o1, HybsiteSequence o2) => o1.Value != o2.Value;

    public override int GetHashCode() => this.Value.GetHashCode();

    public override string ToString() => this.Value.ToString();
}
