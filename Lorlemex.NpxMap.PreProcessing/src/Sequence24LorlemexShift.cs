/*
 * Holds a sequence as one string, with equality and hashing by Value alone. Its three-part
 * constructor drops the first character of the reverse and index parts, then puts a G after the
 * reverse part and an A after the index part.
 */
namespace Lorlemex.NpxMap.PreProcessing;

public readonly struct Sequence24LorlemexShift : ISequence
{
    public string Value { get; init; }

    public Sequence24LorlemexShift(ForwardSequence forwardSequence, ReverseSequence reverseSequence, IndexSequence indexSequence)
    {
        // Example: reverse "TGG" and index "CAT" add "GGGATA" after the forward text. An empty
        // reverse or index Value makes its [1..] slice throw.
        Value = $"{forwardSequence}{reverseSequence.Value[1..]}G{indexSequence.Value[1..]}A";
    }
    
    public Sequence24LorlemexShift(string value)
    {
        Value = value;
    }

    public override string ToString() => Value;
    
    public bool Equals(ISequence? other) => Value == other?.Value;
    public override bool Equals(object? obj) => obj is ISequence seq && Equals(seq);

    public static bool operator ==(Sequence24LorlemexShift o1, ISequence o2) => o1.Equals(o2);
    public static bool operator ==(ISequence o1, Sequence24LorlemexShift o2) => o1.Equals(o2);
    public static bool operator !=(Sequence24LorlemexShift o1, ISequence o2) => !o1.Equals(o2);
    public static bool operator !=(ISequence o1, Sequence24LorlemexShift o2) => !o1.Equals(o2);
    public override int GetHashCode() => Value.GetHashCode();
}
