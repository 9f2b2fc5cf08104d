using DuckDB.NET.Data;
using Microsoft.Extensions.Logging;

namespace Lorlemex.NpxMap.Exports;

/// <summary>
/// This is just a DuckDBCommand with LogQuery that only logs when a _sqlLogger is given
/// <p/>
/// We should expect to run this command billions of times, so we don't want the overhead of a null check
/// with awaits.
/// </summary>
/// <param name="connection">Database connection to pass into new command</param>
/// <param name="logger">Target logger that should receive queries via LogQuery</param>
public class TransformDBCommand(DuckDBConnection connection, ILogger logger): DuckDBCommand("", connection)
{
    /// <summary>
    /// The primary-constructor logger is not nullable, but the null-conditional below still lets a
    /// null logger skip query logging.
    /// </summary>
    private readonly ILogger _sqlLogger = logger;

    public override int ExecuteNonQuery()
    {
        // Only ExecuteNonQuery is logged, so queries run through ExecuteReader never reach this
        // logger.
        _sqlLogger?.LogDebug("{Query}", CommandText);
        return base.ExecuteNonQuery();
    }
}
