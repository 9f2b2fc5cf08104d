namespace Lorlemex.NpxMap.QC;

public static class SystematicEffectsExtensions
{
    /// <summary>
    /// Ranks detected patterns. Any gradient, alternating-column or four-column effect hides the
    /// individual column and row effects, and a column gradient also hides the four-column
    /// patterns. NA is always added to the result.
    /// </summary>
    public static SystematicEffects GetSystematicEffectsByBlockPriority(this SystematicEffects systematicEffects)
    {
        var temp = SystematicEffects.NA | systematicEffects;

        if ((systematicEffects & HighPrioEffects) != 0)
        {
            temp &= ~SystematicEffects.Column;
            temp &= ~SystematicEffects.Row;
        }

        // Tests temp, not the input, but ColumnGradient is never cleared first, so either one
        // gives the same result.
        if (temp.HasFlag(SystematicEffects.ColumnGradient))
        {
            temp &= ~SystematicEffects.FourColPattern1;
            temp &= ~SystematicEffects.FourColPattern2;
            temp &= ~SystematicEffects.FourColPattern3;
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
