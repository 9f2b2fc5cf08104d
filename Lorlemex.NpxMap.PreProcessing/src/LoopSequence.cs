/*
 * Validates and carries a five-letter loop sequence made of A, T, C and G, with equality, hashing
 * and text form taken from the string.
 */
namespace Lorlemex.NpxMap.PreProcessing;

using System;
using System.Text.RegularExpressions;
using Lorlemex.NpxMap.Common;

public readonly partial struct LoopSequence : IEquatable<LoopSequence>
{
    public string Value { get; }

    // Typically "GACGC" for Explore sequences, but accept also arbitrary combinations of A,T,C,G)
    [GeneratedRegex("^[ATCG]{5}$")]
    private static partial Regex Regex();

    /// <summary>
    /// The anchored pattern needs exactly five uppercase base letters, so "GACGCA" or "GACG" raise
    /// ExploreValidationException; a null string makes IsMatch throw ArgumentNullException.
    /// </summary>
    public LoopSequence(string value)
    {
        if (!Regex().IsMatch(value))
        {
            throw new ExploreValidationException("Unexpected format of LoopSequence: " + value);
        }

        this.Value = value;
    }

    public bool Equals(LoopSequence other) => this.Value == other.Value;

    public override bool Equals(object? obj) =>
        obj is LoopSequence other && this.Equals(other);

    public static bool operator ==(LoopSequence o1, LoopSequence o2) => o1.Value == o2.Value;

    public static bool operator !=(LoopSequence o1, LoopSequence o2) => o1.Value != o2.Value;

    public override int GetHashCode() => this.Value.GetHashCode();

    public override string ToString() => this.Value.ToString();
}
