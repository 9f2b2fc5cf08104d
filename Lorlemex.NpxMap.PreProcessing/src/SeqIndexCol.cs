/*
 * Reduces a sequence string to its collapsed form by dropping every letter equal to the one just
 * before it, and uses that string for equality, hashing and text output.
 */
namespace Lorlemex.NpxMap.PreProcessing;

using System;
using System.Linq;
using System.Text;
using CsvHelper.Configuration.Attributes;

/// <summary>
/// Collapsed sequence. A Sequence with all the matching consecutive characters removed
/// </summary>
public readonly struct SeqIndexCol : IEquatable<SeqIndexCol>
{
    public string Value { get; init; }

    public SeqIndexCol(ISequence sequence)
    {
        this.Value = Collapse(sequence.Value);
    }

    /// <summary>
    /// Collapse runs in both constructors, so passing a sequence or its Value string gives equal
    /// results; a null string fails inside Collapse when ToCharArray is called.
    /// </summary>
    public SeqIndexCol(string value)
    {
        this.Value = Collapse(value);
    }

    public override string ToString()
    {
        return this.Value;
    }

    public bool Equals(SeqIndexCol other) => this.Value == other.Value;

    public override bool Equals(object? obj) =>
        obj is SeqIndexCol other && this.Equals(other);

    public static bool operator ==(SeqIndexCol o1, SeqIndexCol o2) => o1.Equals(o2);

    public static bool operator !=(SeqIndexCol o1, SeqIndexCol o2) => !o1.Equals(o2);

    public override int GetHashCode()
    {
        return this.Value.GetHashCode();
    }

    #region CollapseImplementation

    private static string Collapse(string value)
    {
        // Only adjacent repeats collapse: "AACCA" becomes "ACA", not "AC", because previous tracks
        // only the last letter kept.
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
