/*
 * Validates and carries an eight-letter index sequence of A, T, C and G, compared by ordinal
 * string equality; SeqIndexC3T prefixes its Value with a T.
 */
namespace Lorlemex.NpxMap.PreProcessing;

using System;
using System.Text.RegularExpressions;
using Lorlemex.NpxMap.Common;

public readonly partial struct IndexSequence : IEquatable<IndexSequence>
{
    public string Value { get; }

    // Typically "ACGTGCAA" for Explore sequences, but accept also arbitrary combinations of A,T,C,G)
    [GeneratedRegex("^[ATCG]{8}$")]
    private static partial Regex Regex();

    /// <summary>
    /// Anything other than exactly eight uppercase base letters, for example "ACGTGCAN" or
    /// "acgtgcaa", raises ExploreValidationException.
    /// </summary>
    public IndexSequence(string value)
    {
        if (!Regex().IsMatch(value))
        {
            throw new ExploreValidationException("Unexpected format of IndexSequence: " + value);
        }

        this.Value = value;
    }

    public bool Equals(IndexSequence other) => this.Value == other.Value;

    public override bool Equals(object? obj) =>
        obj is IndexSequence other && this.Equals(other);

    public static bool operator ==(IndexSequence o1, IndexSequence o2) => o1.Value == o2.Value;

    public static bool operator !=(IndexSequence o1, IndexSequence o2) => o1.Value != o2.Value;

    public override int GetHashCode() => this.Value.GetHashCode();

    public override string ToString() => this.Value.ToString();
}
