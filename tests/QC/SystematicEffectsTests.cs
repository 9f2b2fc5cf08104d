using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;
using static Lorlemex.NpxMap.Tests.QC.QcTestData;

namespace Lorlemex.NpxMap.Tests.QC;

/// <summary>
/// Systematic effects: the readme's suppression rules and the plate pattern checks on a 96-well
/// block.
/// </summary>
public class SystematicEffectsTests
{
    [Fact]
    public void FullPlatePatterns_HideRowAndColumnEffects()
    {
        Assert.Equal(SystematicEffects.DiagonalGradient2,
            (SystematicEffects.DiagonalGradient2 | SystematicEffects.Row | SystematicEffects.Column).GetSystematicEffectsByBlockPriority());
        Assert.Equal(SystematicEffects.AltColumnPattern,
            (SystematicEffects.AltColumnPattern | SystematicEffects.Row).GetSystematicEffectsByBlockPriority());
        // without a full plate pattern row and column effects stay
        Assert.Equal(SystematicEffects.Row | SystematicEffects.Column,
            (SystematicEffects.Row | SystematicEffects.Column).GetSystematicEffectsByBlockPriority());
    }

    [Fact]
    public void ColumnGradient_HidesFourColumnPatternsOnly()
    {
        var all = SystematicEffects.ColumnGradient | SystematicEffects.FourColPattern1 | SystematicEffects.FourColPattern2
                  | SystematicEffects.FourColPattern3 | SystematicEffects.DiagonalGradient1 | SystematicEffects.Column;

        Assert.Equal(SystematicEffects.ColumnGradient | SystematicEffects.DiagonalGradient1, all.GetSystematicEffectsByBlockPriority());
        // a row gradient does not hide the four column patterns
        Assert.Equal(SystematicEffects.RowGradient | SystematicEffects.FourColPattern2,
            (SystematicEffects.RowGradient | SystematicEffects.FourColPattern2).GetSystematicEffectsByBlockPriority());
    }

    [Fact]
    public void IntegerRepresentation_AndDisplay()
    {
        Assert.Equal(SystematicEffects.PASS, SystematicEffects.NA.MarkAsPassedIfOk());
        Assert.Equal(["NONE"], SystematicEffects.PASS.Display());
        Assert.Equal(["N/A"], SystematicEffects.NA.Display());
        Assert.Equal(["Column Gradient", "Row Effect"], (SystematicEffects.ColumnGradient | SystematicEffects.Row).Display());
    }

    /// <summary>
    /// A 96-well block of samples with ten regular assays whose ExtNPX per well comes from value.
    /// </summary>
    private static (BlockData Block, RunUnitData RunUnit) Plate(Func<int, double> value, int wells = 96)
    {
        var wellList = Wells(Enumerable.Repeat(SampleType.Sample, wells).ToArray());
        var block = Block(Fill(wells, 5000), Fill(wells, 5000), Fill(wells, 5000),
            Enumerable.Repeat(Fill(wells, 20000), 10).ToArray());
        foreach (var assay in block.GetNonControlAssays())
        {
            assay.ExtNpx = wellList.Select(w => new ExtNpx(value(w.WellIndex.Value))).ToList();
        }
        return (block, RunUnit(wellList, block));
    }

    [Fact]
    public void ColumnGradientPlate_FlagsTheGradientWithoutItsHiddenEffects()
    {
        // left six columns high, right six low: column gradient, four column pattern 1 and every
        // single column flag; only the gradient is reported
        var (block, runUnit) = Plate(index => (index - 1) % 12 < 6 ? 1 : -1);

        block.CalculateSystematicEffects(runUnit);

        Assert.All(block.GetNonControlAssays(), assay => Assert.Equal(SystematicEffects.ColumnGradient, assay.SystematicEffects));
        Assert.Equal(SystematicEffects.ColumnGradient, block.SystematicEffects);
        Assert.Equal(SystematicEffects.NA, block.ExtCtrl.SystematicEffects);
    }

    [Fact]
    public void SingleRowEffect_IsReportedWithoutFullPlatePattern()
    {
        var (block, runUnit) = Plate(index => index <= 12 ? 2 : 0);

        block.CalculateSystematicEffects(runUnit);

        Assert.All(block.GetNonControlAssays(), assay => Assert.Equal(SystematicEffects.Row, assay.SystematicEffects));
        Assert.Equal(SystematicEffects.Row, block.SystematicEffects);
    }

    [Fact]
    public void FlatPlate_Passes_SmallPlate_IsNotChecked()
    {
        var (flat, flatRunUnit) = Plate(_ => 0);
        flat.CalculateSystematicEffects(flatRunUnit);
        Assert.All(flat.GetNonControlAssays(), assay => Assert.Equal(SystematicEffects.PASS, assay.SystematicEffects));
        Assert.Equal(SystematicEffects.PASS, flat.SystematicEffects);

        // fewer than 64 wells: no check at all
        var (small, smallRunUnit) = Plate(index => (index - 1) % 12 < 6 ? 1 : -1, wells: 63);
        small.CalculateSystematicEffects(smallRunUnit);
        Assert.All(small.GetNonControlAssays(), assay => Assert.Equal(SystematicEffects.NA, assay.SystematicEffects));
        Assert.Equal(SystematicEffects.NA, small.SystematicEffects);
    }
}
