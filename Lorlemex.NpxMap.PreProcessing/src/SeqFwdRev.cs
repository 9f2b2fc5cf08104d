/*
 * Joins a forward and a reverse sequence into one string with no separator, or wraps an already
 * joined value.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.PreProcessing;

public readonly struct SeqFwdRev 
{
    public string Value { get; init; }
    
    public SeqFwdRev(ForwardSequence forwardSequence, ReverseSequence reverseSequence) 
    {
        Value = $"{forwardSequence}{reverseSequence}";
    }

    public SeqFwdRev(string value) 
    {
        Value = value;
    }

    public override string ToString() => Value;
}
