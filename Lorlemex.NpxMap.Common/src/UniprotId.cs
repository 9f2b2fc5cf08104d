/*
 * Wraps a protein id that must match the pattern and be at most 50 characters, and orders ids by
 * ordinal text comparison.
 */
using System.Text.RegularExpressions;

namespace Lorlemex.NpxMap.Common;

public readonly partial struct UniprotId : IComparable<UniprotId>
{
    /// <summary>
    /// Accepts a capital letter, then a digit, then anything, or EXT or AMP with only digits after.
    /// It also accepts INC and digits with any suffix, or either NT-proBNP spelling.
    /// </summary>
    [GeneratedRegex("^[A-Z]\\d+.*$|^EXT\\d+$|^AMP\\d+$|^INC\\d+|^NTproBNP$|^NT-proBNP$")]
    private static partial Regex Regex();

    public string Value { get; }

    public UniprotId(string uniprotId)
    {
        if (!Regex().IsMatch(uniprotId)) throw new ExploreValidationException($"Uniprot {uniprotId} does not start with A-Z followed by a number");

        if (uniprotId.Length > 50) throw new ExploreValidationException($"Unexpectedly long id {uniprotId}");


        Value = uniprotId;
    }

    /// <summary>
    /// Stores the text as given, with neither the pattern nor the length checked.
    /// </summary>
    internal UniprotId(string uniprotId, SkipValidation _)
    {
        Value = uniprotId;
    }

    public override string ToString() => Value;

    public int CompareTo(UniprotId other) => string.Compare(Value, other.Value, StringComparison.Ordinal);
}
