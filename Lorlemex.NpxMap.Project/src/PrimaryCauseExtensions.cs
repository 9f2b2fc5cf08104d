/*
 * Turns a primary-cause string into PrimaryCause, mapping three specific names onto other members
 * and parsing all others by exact member name.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Project;

public static class PrimaryCauseExtensions
{
    public static PrimaryCause ParsePrimaryCause(this string primaryCause)
    {
        // Unmatched text goes to Enum.Parse, which is case-sensitive, throws on unknown names, and
        // accepts numeric strings.
        return primaryCause switch
        {
            "InstrumentErrorOther" => PrimaryCause.InstrumentError,
            "HumanErrorVortexingPlate" => PrimaryCause.CrossContamination,
            "HumanErrorVortexingReagents" => PrimaryCause.CrossContamination,
            _ => Enum.Parse<PrimaryCause>(primaryCause),
        };
    }
}
