/*
 * Logs a warning naming the plate and its status description when a plate layout result reports
 * too few controls; the extension keeps no state, so callers pass in the logger to use.
 */
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

public static class PlateLayoutResultExtension
{
    public static void LogWarning(this PlateLayoutResult plateLayoutResult, ILogger logger)
    {
        // Only the with-warnings status is logged; any other status passes silently.
        if (plateLayoutResult.Status == PlateLayoutStatus.TooFewControls)
            logger.LogWarning(
                "Warning in plate {Plate}, {Description}",
                plateLayoutResult.PlateLayout.PlateId,
                plateLayoutResult.Status.GetEnumDescription()
            );
    }
}
