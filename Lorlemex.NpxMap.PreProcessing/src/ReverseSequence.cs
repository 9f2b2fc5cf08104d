/*
 * Validates and carries an eight-letter reverse sequence of A, T, C and G, and compares and hashes
 * instances by their string.
 */
namespace Lorlemex.NpxMap.PreProcessing;

using System;
using System.Text.RegularExpressions;
using Lorlemex.NpxMap.Common;

public readonly partial struct ReverseSequence : IEquatable<ReverseSequence>
{
    public string Value { get; }

    // Typically "ACGTGCAA" for Explore sequences, but accept also arbitrary combinations of A,T,C,G)
    [GeneratedRegex("^[ATCG]{8}$")]
    private static partial Regex Regex();

    /// <summary>
    /// The pattern is anchored at both ends, so only exactly eight uppercase base letters pass;
    /// "ACGTGCAAT" or lowercase input raise ExploreValidationException, and null makes IsMatch
    /// throw ArgumentNullException.
    /// </summary>
    public ReverseSequence(string value)
    {
        if (!Regex().IsMatch(value))
        {
            throw new ExploreValidationException("Unexpected format of ReverseSequence: " + value);
        }

        this.Value = value;
    }

    public bool Equals(ReverseSequence other) => this.Value == other.Value;

    public override bool Equals(object? obj) =>
        obj is ReverseSequence other && this.Equals(other);

    public static bool operator ==(ReverseSequence o1, ReverseSequence o2) => o1.Value == o2.Value;

    public static bool operator !=(ReverseSequence o1, ReverseSequence o2) => o1.Value != o2.Value;

    public override int GetHashCode() => this.Value.GetHashCode();

    public override string ToString() => this.Value.ToString();
}
