using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

public static class NgsRunFolderStatusExtensions
{
    /// <summary>
    /// Logs only when the status is not None, using the enum's description as the message.
    /// </summary>
    public static void LogWarning(this NgsRunFolderStatus ngsRunFolderStatus, ILogger logger)
    {
        if (ngsRunFolderStatus != NgsRunFolderStatus.None)
            logger.LogWarning("{warning}", ngsRunFolderStatus.GetEnumDescription());
    }
}
