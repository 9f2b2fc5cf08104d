/*
 * Builds the dated counts folder and log file names for a run.
 */
using System;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.PreProcessing;

public static class RunIdentifierExtensions
{
    public static string GetCountsFolder(this RunIdentifier runIdentifier) =>
        GetPrefix(runIdentifier) + "_counts";
    
    public static string GetLogFile(this RunIdentifier runIdentifier) =>
        GetPrefix(runIdentifier) + "_log.txt";
    
    public static string GetLogFileWithCountsFolder(this RunIdentifier runIdentifier) =>
        Path.Combine(
            runIdentifier.GetCountsFolder(),
            runIdentifier.GetLogFile());
    
    /// <summary>
    /// The prefix reads the current UTC date on every call, in yyyy-MM-dd form, so names built on
    /// either side of UTC midnight carry different dates.
    /// </summary>
    private static string GetPrefix(this RunIdentifier runIdentifier) =>
        $"{DateTime.UtcNow.Date:yyyy-MM-dd}_{runIdentifier}";
}
