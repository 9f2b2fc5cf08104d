using System.Diagnostics.CodeAnalysis;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC
{
    public static class SystematicEffectsExtension
    {
        // Flags that are high priority in block running.
        private const SystematicEffects HighPrioEffects =
            SystematicEffects.ColumnGradient
            | SystematicEffects.RowGradient
            | SystematicEffects.DiagonalGradient1
            | SystematicEffects.DiagonalGradient2
            | SystematicEffects.DiagonalGradient3
            | SystematicEffects.DiagonalGradient4
            | SystematicEffects.AltColumnPattern
            | SystematicEffects.FourColPattern1
            | SystematicEffects.FourColPattern2
            | SystematicEffects.FourColPattern3;

        /// <summary>
        /// Drops flags that are overridden by higher priority flags.
        /// NA is always included.
        /// </summary>
        public static SystematicEffects GetSystematicEffectsByBlockPriority(
            this SystematicEffects systematicEffects
        )
        {
            // The result always carries NA, even when the input has no flags set.
            SystematicEffects flag = SystematicEffects.NA | systematicEffects;

            // The test uses the input, not flag, so adding NA above cannot trigger center removal.
            if ((systematicEffects & HighPrioEffects) > 0)
            {
                // high priority effects are higher prio than center.
                flag &= ~SystematicEffects.RowCenter;
                flag &= ~SystematicEffects.ColumnCenter;
            }

            // Checked on flag after the center step; DiagonalGradient4 is kept even alongside a
            // column gradient.
            if (flag.HasFlag(SystematicEffects.ColumnGradient))
            {
                // column gradient is higher prio than diagonal.
                flag &= ~SystematicEffects.DiagonalGradient1;
                flag &= ~SystematicEffects.DiagonalGradient2;
                flag &= ~SystematicEffects.DiagonalGradient3;
            }

            // Example: ColumnGradient | RowCenter | DiagonalGradient1 gives NA | ColumnGradient.
            return flag;
        }
    }
}
