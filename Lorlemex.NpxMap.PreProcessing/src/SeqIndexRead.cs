/*
 * Cuts a read down to the tail that begins once a set number of base changes has been seen.
 */
using System.Linq;

namespace Lorlemex.NpxMap.PreProcessing;

public readonly struct SeqIndexRead
{
    public string Value { get; init; }

    public SeqIndexRead(Read value, int numBaseChanges) 
    {
        int idx = IndexOfBaseChange(value, numBaseChanges);
        Value = value.Value[idx..];
    }

    public SeqIndexRead(string value) 
    {
        Value = value;
    }

    public override string ToString() 
    {
        return Value;
    }

    /// <summary>
    /// The first base counts as change zero, so asking for 0 returns 0. For "AACGT" with 2, C is
    /// change 1 and G is change 2, giving index 3 ("GT"). If the read has too few changes, the last
    /// position is returned.
    /// </summary>
    private static int IndexOfBaseChange(Read read, int numBaseChanges) 
    {
        int countBaseChange = -1;
        char prevChar = '0';
        foreach ((char c, int i) in read.Value.Select((c, i) => (c, i))) {
            if (c != prevChar) 
            {
                countBaseChange++;
            }
            if (countBaseChange >= numBaseChanges) 
            {
                return i;
            }
            prevChar = c;
        }
        return read.Value.Length - 1;
    }
}
