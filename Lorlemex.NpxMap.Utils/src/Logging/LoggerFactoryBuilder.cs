/*
 * Builds an ILoggerFactory by chaining calls that add sinks and a minimum level to one shared
 * Serilog configuration, then wraps the resulting logger in a factory.
 */
using Lorlemex.NpxMap.Common.Logging;
using Microsoft.Extensions.Logging;

using Serilog;
using Serilog.Extensions.Logging;

using System;


namespace Lorlemex.NpxMap.Utils.Logging;

public class LoggerFactoryBuilder
{
    public LoggerFactoryBuilder AddLoggingToConsole()
    {
        _configuration = LoggerExtensions.ToConsole(_configuration);
        return this;
    }

    public LoggerFactoryBuilder AddLoggingToFile(string logFilePath)
    {
        _configuration = LoggerExtensions.ToFile(_configuration, logFilePath);
        return this;
    }

    public LoggerFactoryBuilder AddLoggingToObserver(IObserver<LogObject> observer)
    {
        // Serilog changes the configuration in place, so the sink is added even though the
        // returned value is discarded.
        _ = LoggerExtensions.ToObserver(_configuration, observer);
        return this;
    }

    /// <summary>
    /// Reads LORLEMEX_LOG_LEVEL and falls back to Warning.
    /// </summary>
    public LoggerFactoryBuilder LogLevel()
    {
        _ = LoggerExtensions.LogLevel(_configuration, LoggerExtensions.FromEnvironment(Microsoft.Extensions.Logging.LogLevel.Warning));
        return this;
    }
    
    public LoggerFactoryBuilder LogLevel(Microsoft.Extensions.Logging.LogLevel logLevel)
    {
        _ = LoggerExtensions.LogLevel(_configuration, logLevel);
        return this;
    }

    /// <summary>
    /// Disposing the factory also disposes the Serilog logger and its sinks.
    /// </summary>
    public ILoggerFactory Build()
    {
        return new SerilogLoggerFactory(_configuration.CreateLogger(),
                                        dispose: true);
    }

    private LoggerConfiguration _configuration = new LoggerConfiguration();
}
