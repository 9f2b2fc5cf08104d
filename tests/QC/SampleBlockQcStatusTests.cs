/*
 * Checks how the per-sample QC status flags turn into their exported warn, fail and label values.
 * Warnings count only for samples, with sums of the flag values. Fail flags map to fixed bits, and
 * PASS and NA stay distinct. A plate control fails only when all three controls deviate. The tests
 * also check that a fail outranks a warning on the label, that OK becomes PASS, and when a block
 * status counts as failed.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Tests.QC;

/// <summary>
/// The per-sample QC status and its exported warn, fail and label forms (readme's integer tables).
/// </summary>
public class SampleBlockQcStatusTests
{
    [Fact]
    public void Warnings_AreSummedForSamplesOnly()
    {
        var status = SampleBlockQcStatus.LowExtCtrlWarning | SampleBlockQcStatus.LowAmpCtrlWarning;

        // readme example 1: 8 + 4 = 12; example 2: a plate control gets 0
        Assert.Equal(12, (int)status.ToSampleBlockQcWarn(SampleType.Sample));
        // Any type other than a sample gives NA, whatever warnings are set.
        Assert.Equal(SampleBlockQcWarn.NA, status.ToSampleBlockQcWarn(SampleType.PlateControl));
        Assert.Equal(SampleBlockQcWarn.PASS, SampleBlockQcStatus.PASS.ToSampleBlockQcWarn(SampleType.Sample));
        // A ratio warning alone exports as 16.
        Assert.Equal(16, (int)SampleBlockQcStatus.LowIncCtrlRatioWarning.ToSampleBlockQcWarn(SampleType.Sample));
        Assert.True(status.HasWarning());
        Assert.False(SampleBlockQcStatus.PASS.HasWarning());
        // A fail flag is not a warning.
        Assert.False(SampleBlockQcStatus.LowAmpCtrlFail.HasWarning());
    }

    [Fact]
    public void Fails_MapToTheReadmeBits()
    {
        // PASS exports as 1 and NA as 0, so "passed" and "not run" stay apart in the fail column.
        Assert.Equal(1, (int)SampleBlockQcStatus.PASS.ToSampleBlockQcFail());
        Assert.Equal(0, (int)SampleBlockQcStatus.NA.ToSampleBlockQcFail());
        Assert.Equal(2, (int)SampleBlockQcStatus.MissingSampleIndex.ToSampleBlockQcFail());
        // Three control fails together give 28, with one bit for each.
        Assert.Equal(4 + 8 + 16, (int)(SampleBlockQcStatus.LowIncCtrlFail | SampleBlockQcStatus.LowAmpCtrlFail
                                       | SampleBlockQcStatus.LowExtCtrlFail).ToSampleBlockQcFail());
        Assert.Equal(64, (int)SampleBlockQcStatus.SampleInsteadOfNegativeControlOrEmptyFail.ToSampleBlockQcFail());
        Assert.Equal(128, (int)SampleBlockQcStatus.LowIncCtrlRatioFail.ToSampleBlockQcFail());
        // a warning alone is no fail
        Assert.Equal(SampleBlockQcFail.PASS, SampleBlockQcStatus.LowAmpCtrlWarning.ToSampleBlockQcFail());
    }

    [Fact]
    public void PlateControlDeviation_FailsOnlyWhenAllThreeControlsDeviate()
    {
        var two = SampleBlockQcStatus.HighDeviateExtCtrl | SampleBlockQcStatus.LowDeviateAmpCtrl;
        var three = two | SampleBlockQcStatus.LowDeviateIncCtrl;

        // Two deviating controls fail neither the plate control check nor the status as a whole.
        Assert.False(two.IsPcQcFailed());
        Assert.False(two.IsFailed());
        Assert.Equal(SampleBlockQcFail.PASS, two.ToSampleBlockQcFail());

        Assert.True(three.IsPcQcFailed());
        Assert.True(three.IsFailed());
        // With all three controls deviating, the fail export gets 32, the bit between 16 and 64.
        Assert.Equal(32, (int)three.ToSampleBlockQcFail());
    }

    [Fact]
    public void DisplayLabel_FailWinsOverWarning()
    {
        Assert.Equal(SampleBlockQcDisplayLabel.PASS, SampleBlockQcStatus.PASS.ToSampleBlockQcDisplayLabel(SampleType.Sample));
        Assert.Equal(SampleBlockQcDisplayLabel.WARN, SampleBlockQcStatus.LowIncCtrlWarning.ToSampleBlockQcDisplayLabel(SampleType.Sample));
        // A warning together with a fail shows FAIL.
        Assert.Equal(SampleBlockQcDisplayLabel.FAIL,
            (SampleBlockQcStatus.LowIncCtrlWarning | SampleBlockQcStatus.MissingSampleIndex).ToSampleBlockQcDisplayLabel(SampleType.Sample));
        // controls carry no warnings
        Assert.Equal(SampleBlockQcDisplayLabel.PASS, SampleBlockQcStatus.LowIncCtrlWarning.ToSampleBlockQcDisplayLabel(SampleType.NegativeControl));
    }

    [Fact]
    public void OkBecomesPass_OtherStatusesStay()
    {
        Assert.Equal(SampleBlockQcStatus.PASS, SampleBlockQcStatus.OK.MarkAsPassedIfOk());
        // Only OK is replaced; every other status comes back unchanged.
        Assert.Equal(SampleBlockQcStatus.LowAmpCtrlWarning, SampleBlockQcStatus.LowAmpCtrlWarning.MarkAsPassedIfOk());
        Assert.Equal(BlockQCStatus.PASS, BlockQCStatus.OK.MarkAsPassedIfOk());
        // Setting PASS does not hide a fail flag set alongside it.
        Assert.True((BlockQCStatus.PASS | BlockQCStatus.PlateControlFail).IsFailed());
        Assert.True(BlockQCStatus.NegativeControlFail.IsFailed());
        Assert.False(BlockQCStatus.PASS.IsFailed());
    }
}
