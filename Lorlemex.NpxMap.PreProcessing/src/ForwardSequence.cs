/*
 * Validates and carries an eight-letter forward sequence made only of the letters A, T, C and G,
 * and compares instances by ordinal string equality.
 */
namespace Lorlemex.NpxMap.PreProcessing;

using System;
using System.Text.RegularExpressions;
using Lorlemex.NpxMap.Common;

public readonly partial struct ForwardSequence : IEquatable<ForwardSequence>
{
    public string Value { get; }

    // Typically "ACGTGCAA" for Explore sequences, but accept also arbitrary combinations of A,T,C,G)
    [GeneratedRegex("^[ATCG]{8}$")]
    private static partial Regex Regex();

    /// <summary>
    /// The anchored pattern rejects lowercase letters, N and any length other than eight, so
    /// "ACGTGCA" (seven letters) throws ExploreValidationException; a null string makes IsMatch
    /// throw ArgumentNullException instead.
    /// </summary>
    public ForwardSequence(string value)
    {
        if (!Regex().IsMatch(value))
        {
            throw new ExploreValidationException("Unexpected format of ForwardSequence: " + value);
        }

        this.Value = value;
    }

    public bool Equals(ForwardSequence other) => this.Value == other.Value;

    public override bool Equals(object? obj) =>
        obj is ForwardSequence other && this.Equals(other);

    public static bool operator ==(ForwardSequence o1, ForwardSequence o2) => o1.Value == o2.Value;

    public static bool operator !=(ForwardSequence o1, ForwardSequence o2) => o1.Value != o2.Value;

    public override int GetHashCode() => this.Value.GetHashCode();

    public override string ToString() => this.Value.ToString();
}
