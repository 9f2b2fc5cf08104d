/*
 * Rejects a plate layout with fewer than 64 wells when the requested count type models a
 * systematic effect, throwing a CommandException that names the layout file.
 */
using CliFx.Exceptions;

namespace Lorlemex.NpxMap.Cli;

public static class GenerateCountTypeExtensions
{
    public static void VerifyPlateLayoutSystematicEffect(this GenerateCountType value, GenPlateLayout plateLayout)
    {
        // Other count types accept any layout. Exactly 64 wells passes, which matches the
        // message's "more than 63".
        if (
            value
                is GenerateCountType.BlockSystematicEffectDiffPrio
                    or GenerateCountType.BlockSystematicEffectSamePrio
                    or GenerateCountType.SystematicEffectRow
            && plateLayout.Wells.Count < 64
        )
        {
            throw new CommandException(
                $"Platelayout \"{plateLayout.FileName}\" needs to contain more than {64 - 1} samples to be able to generate counts with systematic effects"
            );
        }
    }
}
