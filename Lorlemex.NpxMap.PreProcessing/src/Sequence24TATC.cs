/*
 * Variants expands forward, reverse and index parts into every combination of copies in which each
 * A that follows a T may be turned into a C. Each part is padded before the search, so an A at a
 * boundary with the padding counts as a site, and the padding is sliced off afterwards. Reverse
 * and index each come in a plain and a shifted form, and a combination only pairs plain with plain
 * or shifted with shifted. More than four sites in any padded part throws PreProcessingException.
 */
using System.Text;

namespace Lorlemex.NpxMap.PreProcessing;

public readonly struct Sequence24TATC : ISequence
{
    public string Value { get; init; }
    
    private Sequence24TATC(ForwardSequence forwardSequence, ReverseSequence reverseSequence, IndexSequence indexSequence)
    {
        Value = $"{forwardSequence}{reverseSequence}{indexSequence}";
    }

    public static HashSet<Sequence24TATC> Variants(ForwardSequence forwardSequence, ReverseSequence reverseSequence, IndexSequence indexSequence)
    {
        // Equality is by Value, so identical strings from different site choices are stored once.
        HashSet<Sequence24TATC> ret = [];
        var fwdSequences = ForwardPermutations(forwardSequence);
        var (revSequences, withShift) = ReversePermutations(reverseSequence);
        var (idxSequences, idxWithShift) = IndexPermutations(indexSequence);
        foreach (var fwd in fwdSequences)
        {
            foreach (var rev in revSequences)
            {
                foreach (var idx in idxSequences)
                {
                    ret.Add(new Sequence24TATC(fwd, rev, idx));
                }
            }
            
            // Shifted reverse is reverse[1..] plus G, and shifted index is index[1..] plus A,
            // matching the layout of Sequence24LorlemexShift. Each form keeps its part's length,
            // so every combination has the same length.
            foreach (var rev in withShift)
            {
                foreach (var idx in idxWithShift)
                {
                    ret.Add(new Sequence24TATC(fwd, rev, idx));
                }
            }
        }
        return ret;
    }
    
    /// <summary>
    /// The part-based constructor is private, so outside code gets combined values only through
    /// Variants.
    /// </summary>
    public Sequence24TATC(string value)
    {
        Value = value;
    }

    private static List<ForwardSequence> ForwardPermutations(ForwardSequence fwd)
    {
        List<ForwardSequence> ret = [];
        // The leading T makes an A at the start of fwd a site. Example: "AG" pads to "TAG", giving
        // "AG" and "CG".
        foreach (var seq in Permutations("T" + fwd.Value)) ret.Add(new(seq[1..]));
        return ret;
    }
    private static (List<ReverseSequence>, List<ReverseSequence>) ReversePermutations(ReverseSequence rev)
    {
        List<ReverseSequence> ret = [];
        List<ReverseSequence> retWithShift = [];
        // A G can never be the A of a pair, so it adds no site. It only supplies the last
        // character of the shifted form.
        foreach (var seq in Permutations(rev.Value + "G"))
        {
            ret.Add(new(seq[..^1]));
            retWithShift.Add(new(seq[1..]));
        }
        return (ret, retWithShift);
    }
    private static (List<IndexSequence>, List<IndexSequence>) IndexPermutations(IndexSequence idx)
    {
        List<IndexSequence> ret = [];
        List<IndexSequence> retWithShift = [];
        // Example: idx "AT" pads to "TATA" with sites 1 and 3. Plain [1..^1] gives
        // "AT","CT","AT","CT", and shifted [2..] gives "TA","TA","TC","TC", so each form loses one
        // site's change and duplicates.
        foreach (var seq in Permutations("T" + idx.Value + "A"))
        {
            ret.Add(new(seq[1..^1]));
            retWithShift.Add(new(seq[2..]));
        }
        return (ret, retWithShift);
    }

    private static List<string> Permutations(string sequence)
    {
        List<string> ret = [];
        List<int> polyTpairs = [];
        // i is the position of the A. T and A differ, so pairs never overlap: "TATA" yields 1 and
        // 3.
        for (int i = 1; i < sequence.Length;i++)
        {
            if (sequence[i - 1] == 'T' && sequence[i] == 'A') polyTpairs.Add(i);
        }
        
        // Each subset of sites yields one string, so n sites give 2^n strings, including the
        // unchanged input.
        foreach (var sites in SitePermutations(polyTpairs))
        {
            var current = new StringBuilder(sequence);
            foreach(var site in sites) current[site] = 'C';
            ret.Add(current.ToString());
        }
        
        return ret;
    }
    
    private static List<List<int>> SitePermutations(List<int> sites)
    {
        // Subsets are written out by hand, giving 1, 2, 4, 8 or 16 lists for 0 to 4 sites.
        if (sites.Count == 0) return [[]];
        if (sites.Count == 1) return [[], [sites[0]]];
        if (sites.Count == 2) return [[], [sites[0]], [sites[1]], [sites[0], sites[1]]];
        if (sites.Count == 3) return [[], [sites[0]], [sites[1]], [sites[2]], [sites[0], sites[1]], [sites[0], sites[2]], [sites[1], sites[2]], [sites[0], sites[1], sites[2]]];
        if (sites.Count == 4) return [[], [sites[0]], [sites[1]], [sites[2]], [sites[3]], [sites[0], sites[1]], [sites[0], sites[2]], [sites[0], sites[3]], [sites[1], sites[2]], [sites[1], sites[3]], [sites[2], sites[3]], [sites[0], sites[1], sites[2]], [sites[0], sites[2], sites[3]], [sites[0], sites[1], sites[3]], [sites[1], sites[2], sites[3]], [sites[0], sites[1], sites[2], sites[3]]];
        throw new PreProcessingException("Tried to get permutations for more sites than 4");
    }

    public override string ToString() => Value;
    
    public bool Equals(ISequence? other) => Value == other?.Value;
    public override bool Equals(object? obj) => obj is ISequence seq && Equals(seq);

    public static bool operator ==(Sequence24TATC o1, ISequence o2) => o1.Equals(o2);
    public static bool operator ==(ISequence o1, Sequence24TATC o2) => o1.Equals(o2);
    public static bool operator !=(Sequence24TATC o1, ISequence o2) => !o1.Equals(o2);
    public static bool operator !=(ISequence o1, Sequence24TATC o2) => !o1.Equals(o2);
    public override int GetHashCode() => Value.GetHashCode();
}
