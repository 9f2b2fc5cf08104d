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
        var result = SystematicEffects.NA | systematicEffects;

        if ((systematicEffects & HighPrioEffects) != 0)
        {
            result &= ~SystematicEffects.Column;
            result &= ~SystematicEffects.Row;
        }

        // Tests result, not the input, but ColumnGradient is never cleared first, so either one
        // gives the same result.
        if (result.HasFlag(SystematicEffects.ColumnGradient))
        {
            result &= ~SystematicEffects.FourColPattern1;
            result &= ~SystematicEffects.FourColPattern2;
            result &= ~SystematicEffects.FourColPattern3;
        }

        return result;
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
