using Lorlemex.NpxMap.QC;
using Lorlemex.NpxMap.Tests.Exports;

namespace Lorlemex.NpxMap.Tests.QC;

/// <summary>
/// Project statistics over run units made by the QC the way the program makes them.
/// </summary>
public class StatisticsCalculationTests
{
    [Fact]
    public void InterCV_IsTakenOverThePlatesSampleControls()
    {
        var lot = ExportTestData.Lot();
        var plates = new[] { ExportTestData.RunUnit(lot), ExportTestData.RunUnit(lot) };
        // the second plate's sample control (the last well) reads one NPX higher; its samples read the same
        var assay = plates[1].Blocks.Single().GetNonControlAssays(false).Single(a => a.AssayName.Value == "A10");
        assay.NpxPcNorm[^1] = new NpxPcNorm(assay.NpxPcNorm[^1].Value + 1);

        var statistics = new StatisticsCalculation(ExportTestData.PanelService(lot)).CalculateProjectStatistics(plates);

        // the standard deviation of x and x + 1 is 1 / sqrt(2)
        Assert.Equal(100 * Math.Sqrt(Math.Exp(Math.Pow(Math.Log(2) / Math.Sqrt(2), 2)) - 1),
            statistics[ExportTestData.DarId].AssayCVs[assay.LorlemexId].InterCVPc.Value, 6);
    }
}
