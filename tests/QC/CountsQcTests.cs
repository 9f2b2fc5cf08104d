/*
 * Runs counts QC on small synthetic blocks and checks the results at several levels. At the well
 * level it checks each well's SampleBlockQcStatus; at the block level, the flag-valued
 * BlockQcStatus. Assay QC warnings are checked from the non-failed negative controls, and NPX
 * normalisation from the whole run unit. Blocks are built with the three internal control arrays
 * first, in extension, incubation and amplification order as the variable names show, then one
 * array per assay; each array has one count per well.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;
using static Lorlemex.NpxMap.Tests.QC.QcTestData;

namespace Lorlemex.NpxMap.Tests.QC;

/// <summary>
/// Counts QC of one block (sample and block status) and assay QC, on blocks of a few wells.
/// </summary>
public class CountsQcTests
{
    private const SampleType PC = SampleType.PlateControl;
    private const SampleType NC = SampleType.NegativeControl;
    private const SampleType S = SampleType.Sample;

    [Fact]
    public void InternalControlCounts_ControlsFailWhereSamplesWarn()
    {
        var wells = Wells(PC, PC, PC, NC, NC, S, S, S, S, SampleType.Empty);
        // Amplification reads of 300 make a control well fail but only make a sample warn; a
        // sample at 100 fails.
        int[] amp = [5000, 5000, 5000, 5000, 300, 300, 100, 5000, 5000, 300];
        int[] ext = [5000, 5000, 5000, 5000, 5000, 5000, 5000, 800, 5000, 5000];
        var block = Block(ext, Fill(10, 5000), amp, Fill(10, 20000), Fill(10, 20000));

        PerformCountsQc(block, wells, Lot());

        Assert.Equal(
        [
            SampleBlockQcStatus.PASS, SampleBlockQcStatus.PASS, SampleBlockQcStatus.PASS, SampleBlockQcStatus.PASS,
            SampleBlockQcStatus.LowAmpCtrlFail,     // negative control at 300
            SampleBlockQcStatus.LowAmpCtrlWarning,  // sample at 300
            SampleBlockQcStatus.LowAmpCtrlFail,     // sample at 100
            SampleBlockQcStatus.LowExtCtrlWarning,  // sample at 800 (extension bound is 1000)
            SampleBlockQcStatus.PASS,
            SampleBlockQcStatus.PASS,               // empty wells only fail at 150 or fewer
        ], block.SampleBlockQcStatus);
        // The three plate controls pass and one of the two negative controls passes, so the block
        // stays PASS even though some wells failed.
        Assert.Equal(BlockQCStatus.PASS, block.BlockQcStatus);
        Assert.False(block.IsFailed);
    }

    [Fact]
    public void LowTotalCounts_MissingSampleIndex()
    {
        var wells = Wells(PC, PC, PC, NC, S, S);
        int[] assay = [20000, 20000, 20000, 20000, 20000, 1000];
        var block = Block(Fill(6, 2000), Fill(6, 2000), Fill(6, 2000), assay);

        PerformCountsQc(block, wells, Lot());

        // 3 * 2000 + 1000 = 7000 reads, at most 10000
        Assert.Equal(SampleBlockQcStatus.MissingSampleIndex, block.SampleBlockQcStatus[5]);
        // The fifth well reaches 3 × 2000 + 20000 = 26000 and passes.
        Assert.Equal(SampleBlockQcStatus.PASS, block.SampleBlockQcStatus[4]);
        Assert.Equal(7000, block.CountsPerSample[5].Value);
    }

    [Fact]
    public void BlockFails_OnTooFewPassedPlateOrNegativeControls()
    {
        var wells = Wells(PC, PC, PC, NC, S);
        // one plate control fails: 2 passed is not more than max(2, 3 / 2)
        var pcFail = Block(Fill(5, 5000), Fill(5, 5000), [100, 5000, 5000, 5000, 5000], Fill(5, 20000));
        // BlockQcStatus is a flag value, so the failure appears as PASS combined with
        // PlateControlFail.
        PerformCountsQc(pcFail, wells, Lot());
        Assert.Equal(BlockQCStatus.PASS | BlockQCStatus.PlateControlFail, pcFail.BlockQcStatus);
        Assert.True(pcFail.IsFailed);

        // the only negative control fails
        var ncFail = Block(Fill(5, 5000), Fill(5, 5000), [5000, 5000, 5000, 100, 5000], Fill(5, 20000));
        PerformCountsQc(ncFail, wells, Lot());
        Assert.Equal(BlockQCStatus.PASS | BlockQCStatus.NegativeControlFail, ncFail.BlockQcStatus);
        Assert.True(ncFail.IsFailed);
    }

    [Fact]
    public void DeviatingPlateControl_FailsOnlyWithAllThreeControlsOutsideTheLotLimits()
    {
        var wells = Wells(PC, PC, PC, PC, NC);
        // log2 of control / total: 1100 or 600 of 402300 is below -8, 600 of 50600 about -6.4,
        // 5000 of 55000 about -3.5; the extension control stays above its 1000-read bound
        int[] ext = [1100, 5000, 5000, 5000, 5000];
        int[] inc = [600, 5000, 5000, 5000, 5000];
        int[] amp = [600, 600, 5000, 5000, 5000];
        int[] assay = [200000, 20000, 20000, 20000, 20000];
        // The first well's total is 1100 + 600 + 600 + 2 × 200000 = 402300.
        var block = Block(ext, inc, amp, assay, assay);

        PerformCountsQc(block, wells, Lot(lower: -5, upper: -1));

        Assert.Equal(SampleBlockQcStatus.LowDeviateExtCtrl | SampleBlockQcStatus.LowDeviateIncCtrl | SampleBlockQcStatus.LowDeviateAmpCtrl,
            block.SampleBlockQcStatus[0]);
        Assert.True(block.SampleBlockQcStatus[0].IsFailed());
        // The second well's total is 3 × 5000 + 2 × 20000 − 4400 = 50600. Only its amplification
        // ratio, about −6.4, is below −5, so it deviates without failing.
        Assert.Equal(SampleBlockQcStatus.LowDeviateAmpCtrl, block.SampleBlockQcStatus[1]);
        Assert.False(block.SampleBlockQcStatus[1].IsFailed());
        Assert.Equal(SampleBlockQcStatus.PASS, block.SampleBlockQcStatus[2]);
        // three of four plate controls passed
        Assert.Equal(BlockQCStatus.PASS, block.BlockQcStatus);

        var runUnit = RunUnit(wells, block);
        // Only the well whose three controls all deviate (well index 1) is reported, not the one
        // that deviates on amplification alone.
        var deviating = Assert.Single(runUnit.DeviatingPlateControls());
        Assert.Equal(1, deviating.Well.WellIndex.Value);
    }

    [Fact]
    public void NegativeControlWithSignal_FailsOnlyWithMoreThanTenAssays()
    {
        var wells = Wells(PC, PC, PC, NC, NC, S);
        // the second negative control reads 6000 in every assay, above its control median of 5000
        int[] assay = [20000, 20000, 20000, 10, 6000, 20000];

        var eleven = Block(Fill(6, 5000), Fill(6, 5000), Fill(6, 5000), Enumerable.Repeat(assay, 11).ToArray());
        PerformCountsQc(eleven, wells, Lot());
        // The first negative control reads only 10, so it passes even with eleven assays.
        Assert.Equal(SampleBlockQcStatus.PASS, eleven.SampleBlockQcStatus[3]);
        Assert.Equal(SampleBlockQcStatus.SampleInsteadOfNegativeControlOrEmptyFail, eleven.SampleBlockQcStatus[4]);
        Assert.Equal(BlockQCStatus.PASS, eleven.BlockQcStatus);
        // The failed negative control is the fifth well, so it is reported with well index 5.
        Assert.Equal(5, Assert.Single(RunUnit(wells, eleven).FailedNegativeControlsAndEmpty()).Well.WellIndex.Value);

        // ten assays: 10 is not more than 10; nine assays: the check is skipped
        var ten = Block(Fill(6, 5000), Fill(6, 5000), Fill(6, 5000), Enumerable.Repeat(assay, 10).ToArray());
        PerformCountsQc(ten, wells, Lot());
        Assert.Equal(SampleBlockQcStatus.PASS, ten.SampleBlockQcStatus[4]);
    }

    [Fact]
    public void AssayQc_WarnsWhenEveryPassedNegativeControlHasSignal()
    {
        var wells = Wells(PC, PC, PC, NC, NC, S);
        // In `high` both negative controls read 6000; in `mixed` one of them reads only 10.
        int[] high = [20000, 20000, 20000, 6000, 6000, 20000];
        int[] mixed = [20000, 20000, 20000, 6000, 10, 20000];
        var block = Block(Fill(6, 5000), Fill(6, 5000), Fill(6, 5000), high, mixed);
        PerformCountsQc(block, wells, Lot());
        var runUnit = RunUnit(wells, block);

        // Both negative controls passed counts QC, because with two assays the signal check is
        // skipped. So `high`, where every passed control has signal, warns, and `mixed` passes.
        block.PerformAssayQc(runUnit.GetSampleFilterNoFailed(block, NC));

        // the three internal controls come first and are NA
        Assert.Equal([AssayQcWarn.NA, AssayQcWarn.NA, AssayQcWarn.NA, AssayQcWarn.WARN, AssayQcWarn.PASS], block.AssayQcWarns);
        Assert.Equal("A10", Assert.Single(block.GetAssaysWithWarnings()).AssayName.Value);

        // without negative controls every assay is NA
        block.PerformAssayQc(runUnit.GetSampleFilterNoFailed(block, SampleType.SampleControl));
        Assert.All(block.AssayQcWarns, warn => Assert.Equal(AssayQcWarn.NA, warn));
        Assert.Equal(5, block.AssayQcWarns.Count);
    }

    [Fact]
    public void RunUnitQc_NormalizesPassedBlocksAgainstPlateControls_FailedBlocksGiveNaN()
    {
        var wells = Wells(PC, PC, PC, NC, S);
        // log2(20000 / 5000) = 2 for the controls, log2(40000 / 5000) = 3 for the sample
        var passed = Block(Fill(5, 5000), Fill(5, 5000), Fill(5, 5000), [20000, 20000, 20000, 20000, 40000]);
        var failed = Block(Fill(5, 5000), Fill(5, 5000), [100, 100, 5000, 5000, 5000], [20000, 20000, 20000, 20000, 40000]);
        var runUnit = RunUnit(wells, passed, failed);

        // The lot factor is 0 for every assay, so NpxPcNorm is just ExtNpx minus the plate-control
        // level of 2. For the sample that is 3 − 2 = 1, and for a plate control 2 − 2 = 0.
        runUnit.CalculateAndPerformQualityControl(Lot(), _ => new PlateControlLotFactor(0));

        var npx = passed.GetNonControlAssays().Single();
        Assert.Equal(3, npx.ExtNpx[4].Value, 6);
        Assert.Equal(1, npx.NpxPcNorm[4].Value, 6);
        Assert.Equal(0, npx.NpxPcNorm[0].Value, 6);
        Assert.True(failed.IsFailed);
        // In the failed block two plate controls read amplification 100, so it gets
        // PlateControlFail and every normalised value is NaN.
        Assert.All(failed.GetNonControlAssays().Single().NpxPcNorm, value => Assert.True(double.IsNaN(value.Value)));
        Assert.Equal([false, true], runUnit.Blocks.Select(b => b.IsFailed));
    }
}
