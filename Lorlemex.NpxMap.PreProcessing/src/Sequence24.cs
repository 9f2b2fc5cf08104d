/*
 * Holds a sequence as one string, built by joining the text of forward, reverse and index parts,
 * of a combined forward-reverse part and an index, or from a Read's Value or a string taken as
 * given. Equality and hashing use only Value, so it equals any ISequence with the same text.
 */
namespace Lorlemex.NpxMap.PreProcessing;

public readonly struct Sequence24 : ISequence
{
    public string Value { get; init; }
    
    public Sequence24(ForwardSequence forwardSequence, ReverseSequence reverseSequence, IndexSequence indexSequence)
    {
        // Interpolation calls each part's ToString, so the parts' own formatting decides the
        // result.
        Value = $"{forwardSequence}{reverseSequence}{indexSequence}";
    }
    
    public Sequence24(SeqFwdRev seqFwdRev, IndexSequence indexSequence)
    {
        Value = $"{seqFwdRev}{indexSequence}";
    }
    
    public Sequence24(Read value)
    {
        Value = value.Value;
    }
    
    public Sequence24(string value)
    {
        Value = value;
    }

    public override string ToString() => Value;
    
    public bool Equals(ISequence? other) => Value == other?.Value;
    public override bool Equals(object? obj) => obj is ISequence seq && Equals(seq);

    public static bool operator ==(Sequence24 o1, ISequence o2) => o1.Equals(o2);
    public static bool operator ==(ISequence o1, Sequence24 o2) => o1.Equals(o2);
    public static bool operator !=(Sequence24 o1, ISequence o2) => !o1.Equals(o2);
    public static bool operator !=(ISequence o1, Sequence24 o2) => !o1.Equals(o2);
    public override int GetHashCode() => Value.GetHashCode();
}
