/*
 * Builds a collapsed form of a sequence string, in which each run of repeated letters is reduced
 * to one letter, and compares instances by that collapsed string.
 */
namespace Lorlemex.NpxMap.PreProcessing;

using System;
using System.Linq;
using System.Text;
using CsvHelper.Configuration.Attributes;

/// <summary>
/// Collapsed sequence. A Sequence with all the matching consecutive characters removed
/// </summary>
public readonly struct SeqAssayCol : IEquatable<SeqAssayCol>
{
    public string Value { get; init; }

    /// <summary>
    /// Both constructors collapse their input, so a sequence object and its raw Value string
    /// produce equal instances.
    /// </summary>
    public SeqAssayCol(ISequence sequence)
    {
        this.Value = Collapse(sequence.Value);
    }

    public SeqAssayCol(string value)
    {
        this.Value = Collapse(value);
    }

    public override string ToString()
    {
        return this.Value;
    }

    public bool Equals(SeqAssayCol other) => this.Value == other.Value;

    public override bool Equals(object? obj) =>
        obj is SeqAssayCol other && this.Equals(other);

    public static bool operator ==(SeqAssayCol o1, SeqAssayCol o2) => o1.Equals(o2);

    public static bool operator !=(SeqAssayCol o1, SeqAssayCol o2) => !o1.Equals(o2);

    public override int GetHashCode()
    {
        return this.Value.GetHashCode();
    }

    #region CollapseImplementation

    private static string Collapse(string value)
    {
        // The starting sentinel '0' differs from A, T, C and G, so the first base is always kept;
        // "ACGTGCAA" becomes "ACGTGCA", and an empty string yields an empty result.
        char previous = '0';
        var builder = new StringBuilder();
        foreach (var c in value.ToCharArray())
        {
            if (c != previous)
            {
                builder.Append(c);
                previous = c;
            }
        }

        return builder.ToString();
    }

    #endregion
}
