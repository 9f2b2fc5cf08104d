/*
 * Checks three things about sequence corrections. It checks which corrections a product and
 * instrument pair selects, and how the shifted and TA-to-TC layouts rebuild a 24-base read from
 * forward, reverse and index parts. It also checks how a datapoint count adds shifted reads to
 * plain ones only when the shift correction is on.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.PreProcessing;

namespace Lorlemex.NpxMap.Tests.PreProcessing;

/// <summary>
/// Which corrections apply, and the read variants each correction accepts.
/// </summary>
public class SequenceCorrectionTests
{
    private static readonly ForwardSequence Forward = new("ACGTACGT");
    private static readonly ReverseSequence Reverse = new("TTGGCCAA");

    [Theory]
    [InlineData(ProductType.Explore3072, InstrumentType.NovaSeqX, SequenceCorrection.None)]
    [InlineData(ProductType.ExploreHT, InstrumentType.AVITI, SequenceCorrection.LorlemexShift)]
    [InlineData(ProductType.Reveal, InstrumentType.NextSeq2000, SequenceCorrection.LorlemexShift | SequenceCorrection.IlluminaTAtoTC)]
    public void CorrectionsFollowProductAndInstrument(ProductType product, InstrumentType instrument, SequenceCorrection expected) =>
        Assert.Equal(expected, Fastq.GetSequenceCorrection(product, instrument));

    /// <summary>
    /// Traced from the expected string: the forward part is kept whole, and the reverse part loses
    /// its first base (TTGGCCAA becomes TGGCCAA). A G follows, then the index without its first
    /// base (CCAGAGGT becomes CAGAGGT), and finally an A, so the read is still 8 + 7 + 1 + 7 + 1 =
    /// 24 bases.
    /// </summary>
    [Fact]
    public void ShiftedLayoutDropsFirstBasesAndAddsGAndA() =>
        Assert.Equal("ACGTACGT" + "TGGCCAA" + "G" + "CAGAGGT" + "A",
            new Sequence24LorlemexShift(Forward, Reverse, new IndexSequence("CCAGAGGT")).Value);

    [Fact]
    public void TaToTcVariantsCoverEveryTaSiteInPlainAndShiftedLayout()
    {
        // Only the forward part (ACGTACGT, TA at its fourth and fifth bases) and the index part
        // (GGTAGGGG) hold a TA; TTGGCCAA holds none. The list is checked with Contains, so it may
        // hold more variants than the four asserted.
        var variants = Sequence24TATC.Variants(Forward, Reverse, new IndexSequence("GGTAGGGG")).Select(v => v.Value).ToList();

        Assert.Contains("ACGTACGT" + "TTGGCCAA" + "GGTAGGGG", variants);
        Assert.Contains("ACGTACGT" + "TTGGCCAA" + "GGTCGGGG", variants);
        Assert.Contains("ACGTCCGT" + "TTGGCCAA" + "GGTCGGGG", variants);
        // The shifted layout is built here from the substituted forward and index parts.
        Assert.Contains("ACGTCCGT" + "TGGCCAA" + "G" + "GTCGGGG" + "A", variants);
    }

    [Fact]
    public void CountedDatapointSumsPlainAndShiftedReadsAndDefaultsToOne()
    {
        var set = new SequenceSet(ProductType.ExploreHT, new AssayBarcodeSet(1), new IndexBarcodeSet(1));
        var index = set.GetIndices().First();
        var assay = set.GetAssays().First();
        var counts = new Dictionary<ISequence, int>
        {
            [new Sequence24(assay.ForwardSequence, assay.ReverseSequence, index.IndexSequence)] = 3,
            [new Sequence24LorlemexShift(assay.ForwardSequence, assay.ReverseSequence, index.IndexSequence)] = 2,
        };

        // With the shift correction, the plain read (3) and the shifted read (2) add up to 5.
        // Without it, only the plain entry's 3 counts. The asserted 1 is for the last index, which
        // has no entry in the dictionary.
        Assert.Equal(5, RunUnitDetection.GetDatapointCount(index, assay, SequenceCorrection.LorlemexShift, counts));
        Assert.Equal(3, RunUnitDetection.GetDatapointCount(index, assay, SequenceCorrection.None, counts));
        Assert.Equal(1, RunUnitDetection.GetDatapointCount(set.GetIndices().Last(), assay, SequenceCorrection.LorlemexShift, counts));
    }
}
