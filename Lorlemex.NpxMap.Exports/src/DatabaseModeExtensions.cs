/*
 * Builds an unopened DuckDB connection for a DatabaseMode. The database lives either in memory or
 * in a new file in the temp folder, and DuckDB's memory can optionally be capped.
 */
using Microsoft.Extensions.Logging;
using DuckDB.NET.Data;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

public static class DatabaseModeExtensions
{
    public static DuckDBConnection CreateConnection(this DatabaseMode mode, int? memoryLimit, ILogger? logger)
    {
        // With memoryLimit 512 the suffix is ";memory_limit=512MB"; null leaves the connection
        // string without a cap.
        var memSuffix = memoryLimit.HasValue ? $";memory_limit={memoryLimit}MB" : "";
        var connectionString = mode switch
        {
            DatabaseMode.Memory => "Data Source=:memory:" + memSuffix,
            DatabaseMode.File => "Data Source=" + ResolveTempDatabasePath() + memSuffix,
            _ => throw new ExploreException($"Unknown DatabaseMode {mode}")
        };

        logger?.LogDebug("Creating database with connection string: {ConnectionString}", connectionString);
        return new DuckDBConnection(connectionString);
    }

    private static string ResolveTempDatabasePath()
    {
        // A GUID file name keeps each path distinct; File.Delete removes any leftover file at that
        // path and does nothing when none exists.
        var path = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.db");
        File.Delete(path);
        return path;
    }
}
