/*
 * Holds a read with each run of repeated characters reduced to one character.
 */
using System.Linq;
using System.Text;

namespace Lorlemex.NpxMap.PreProcessing;

public readonly struct ReadCol
{
    public string Value { get; init; }

    public ReadCol(Read read) => Value = Collapse(read.Value);
    
    /// <summary>
    /// Keeps a character only when it differs from the previous one, so AAGTTC becomes AGTC.
    /// </summary>
    private static string Collapse(string value)
    {
        var lastChar = '0';
        var stringBuilder = new StringBuilder();
        var charArray = value.ToCharArray();
        
        foreach (var c in charArray)
            if (c != lastChar)
            {
                stringBuilder.Append(c);
                lastChar = c;
            }

        return stringBuilder.ToString();
    }
    
    public override string ToString() => Value;
}
