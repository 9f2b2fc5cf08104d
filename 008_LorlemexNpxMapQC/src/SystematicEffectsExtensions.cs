namespace Lorlemex.NpxMap.QC;

public static class SystematicEffectsExtensions
{
    /// <summary>
    /// Ranks detected patterns. Any gradient, alternating-column or four-column effect hides the
    /// left/right and top/bottom patterns, and a column gradient also hides the extreme-value
    /// effects. NA is always added to the result.
    /// </summary>
    public static SystematicEffects GetSystematicEffectsByBlockPriority(this SystematicEffects systematicEffects)
    {
        var temp = SystematicEffects.NA | systematicEffects;

        if ((systematicEffects & HighPrioEffects) != 0)
        {
            temp &= ~SystematicEffects.LeftRightPattern;
            temp &= ~SystematicEffects.TopBottomPattern;
        }

        // Tests temp, not the input, but ColumnGradient is never cleared first, so either one
        // gives the same result.
        if (temp.HasFlag(SystematicEffects.ColumnGradient))
        {
            temp &= ~SystematicEffects.ExtremeValues1;
            temp &= ~SystematicEffects.ExtremeValues2;
            temp &= ~SystematicEffects.ExtremeValues3;
        }

        return temp;
    }

    private const SystematicEffects HighPrioEffects = SystematicEffects.ColumnGradient | SystematicEffects.RowGradient
                                                      | SystematicEffects.DiagonalGradient1
                                                      | SystematicEffects.DiagonalGradient2
                                                      | SystematicEffects.DiagonalGradient3
                                                      | SystematicEffects.DiagonalGradient4
                                                      | SystematicEffects.AltColumnPattern
                                                      | SystematicEffects.FourColPattern1
                                                      | SystematicEffects.FourColPattern2
                                                      | SystematicEffects.FourColPattern3;
}
