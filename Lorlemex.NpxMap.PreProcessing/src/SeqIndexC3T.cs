/*
 * Forms an index sequence prefixed with a single T, so "ACGTGCAA" becomes "TACGTGCAA".
 */
namespace Lorlemex.NpxMap.PreProcessing;

using CsvHelper.Configuration.Attributes;

public readonly struct SeqIndexC3T
{
    private readonly string sequence;

    private const string LAST_COMMON3 = "T";

    public SeqIndexC3T(IndexSequence value)
    {
        this.sequence = LAST_COMMON3 + value.Value;
    }

    /// <summary>
    /// The init accessor stores the given string as it is, without adding the prefix.
    /// </summary>
    public string Value { get => this.sequence; init => this.sequence = value; }

    public override string ToString()
    {
        return this.Value;
    }
}
