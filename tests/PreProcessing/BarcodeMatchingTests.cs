using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.PreProcessing;

namespace Lorlemex.NpxMap.Tests.PreProcessing;

/// <summary>
/// Matching of sequencer reads to assay and index barcodes (trimmer rows: CountsPerRunUnitTests).
/// </summary>
public class BarcodeMatchingTests
{
    [Fact]
    public void ReadsOf24And66CyclesMapToTheSameDatapoint()
    {
        var key = new Sequence24("ACGTACGTTTGGCCAACCAGAGGT");
        var counts = new Dictionary<ISequence, int> { [key] = 0 };
        string read66 = "ACGTACGT" + new string('G', 20) + "TTGGCCAA" + new string('C', 22) + "CCAGAGGT";

        Fastq.MapDarkCycles24(counts, [new Read(key.Value), new Read("ACGTACGTTTGGCCAACCAGAGGA")]);
        Fastq.MapCycles66(counts, [new Read(read66)]);

        Assert.Equal(2, counts[key]);
    }

    [Theory]
    [InlineData("TACGTGCAAG", true)]  // exact
    [InlineData("TACGTGCAGT", true)]  // one base of the AA homopolymer missing
    [InlineData("TTACGTGCAAG", true)] // one extra base repeated before the expected one
    [InlineData("TTCGTGCAAG", false)] // a substituted base
    public void HomopolymerIndexComparisonAllowsOneError(string read, bool matches) =>
        Assert.Equal(matches,
            HomopolymerCorrection.CompareIndex(new SeqIndexC3T(new IndexSequence("ACGTGCAA")), new SeqIndexRead(read)));
}
