using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;
using static Lorlemex.NpxMap.Tests.QC.QcTestData;
using GenStatus = Lorlemex.NpxMap.Cli.SampleBlockQcStatus;

namespace Lorlemex.NpxMap.Tests.QC;

/// <summary>
/// Counts made by the test-data generator (CountsGenerator) from the "Qc&lt;n&gt;" tags of the sample
/// ids, put through the counts QC: the QC outcome is the one the tag asks for.
/// </summary>
public class GeneratedCountsQcTests
{
    [Fact]
    public void GeneratedCounts_GiveTheQcOutcomeOfTheirTags()
    {
        var lot = Lot();
        lot.Assays.AddRange(Enumerable.Range(100, 21).Select(n => new Assay
        {
            AssayName = new AssayName($"A{n}"),
            LorlemexId = new LorlemexId($"OID{n:D5}"),
            UniprotId = new UniprotId($"P{n:D5}"),
            ForwardBarcode = new ForwardBarcode($"FB1{n:D5}"),
            ReverseBarcode = new ReverseBarcode($"RB1{n:D5}"),
            AssayType = AssayType.Assay,
            AssayCategory = AssayCategory.Included,
            Block = TestBlock,
            PlateControlLotFactor = new PlateControlLotFactor(0),
        }));
        // the "_Qc1" tag of generated plate layouts, on every sample type; then an empty well tagged
        // to fail as a negative control would (11 assays at its internal control median)
        var tags = new[] { SampleType.PlateControl, SampleType.PlateControl, SampleType.PlateControl,
                SampleType.NegativeControl, SampleType.NegativeControl, SampleType.SampleControl, SampleType.Empty,
                SampleType.Sample, SampleType.Sample }
            .Select(type => (type, tag: "Qc1"))
            .Append((type: SampleType.Empty, tag: $"Qc{(int)GenStatus.InvalidPlateControlFailFlag}")).ToList();
        var wells = tags.Select((t, i) => new Well
        {
            WellIndex = new WellIndex(i + 1),
            SampleId = new SampleId($"S{i + 1}_{t.tag}"),
            SampleType = t.type,
        }).ToList();
        var records = Lorlemex.NpxMap.Cli.CountsGenerator.GetCounts(
            new Lorlemex.NpxMap.Cli.GenPlateLayout(IndexPlateName.IndexPlateA, wells, "plate.csv", ProductType.ExploreHT),
            lot, new Random(1));

        int[] CountsOf(int number) => wells.Select(w => records.Single(r =>
            r.ForwardBarcode == $"FB1{number:D5}" && r.SampleIndex == IndexPlateName.IndexPlateA.SampleIndex(w.WellIndex)).Count).ToArray();
        var block = Block(CountsOf(1), CountsOf(2), CountsOf(3), [.. Enumerable.Range(100, 21).Select(CountsOf)]);

        PerformCountsQc(block, wells, lot);

        Assert.All(block.SampleBlockQcStatus.Take(9), status => Assert.Equal(SampleBlockQcStatus.PASS, status));
        Assert.Equal(SampleBlockQcStatus.SampleInsteadOfNegativeControlOrEmptyFail, block.SampleBlockQcStatus[9]);
        Assert.Equal(BlockQCStatus.PASS, block.BlockQcStatus);
    }
}
