/*
 * Gathers Serilog settings in one shared LoggerConfiguration through chained calls and turns them
 * into an ILoggerFactory. Each Add or LogLevel method updates that field and returns the same
 * builder, so Build must come after every sink and level call. ConfigureLogging is a preset that
 * sets the level, console and optional file output in one call.
 */
namespace Lorlemex.NpxMap.Common.Logging;

using System;
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Extensions.Logging;

public class LoggerFactoryBuilder
{
    private LoggerConfiguration _configuration = new LoggerConfiguration();

    public LoggerFactoryBuilder AddLoggingToConsole()
    {
        _configuration = _configuration.ToConsole();
        return this;
    }

    public LoggerFactoryBuilder AddLoggingToFile(string logFilePath, string? logTemplate=null)
    {
        _configuration = _configuration.ToFile(logFilePath, logTemplate);
        return this;
    }

    public LoggerFactoryBuilder AddLoggingToObserver(IObserver<LogObject> observer)
    {
        _configuration.ToObserver(observer);
        return this;
    }

    public LoggerFactoryBuilder LogLevel()
    {
        _configuration.LogLevel(LoggerExtensions.FromEnvironment(Microsoft.Extensions.Logging.LogLevel.Warning));
        return this;
    }

    public LoggerFactoryBuilder LogLevel(Microsoft.Extensions.Logging.LogLevel logLevel)
    {
        _configuration.LogLevel(logLevel);
        return this;
    }

    public ILoggerFactory Build()
    {
        // Passing true makes the factory dispose the Serilog logger when the factory itself is
        // disposed.
        return new SerilogLoggerFactory(_configuration.CreateLogger(), true);
    }

    public ILoggerFactory ConfigureLogging(string? logFile)
    {
        var loggerBuilder = this
            .LogLevel()
            .AddLoggingToConsole();

        // Only null skips the file sink; any other string, empty included, goes to
        // AddLoggingToFile.
        if (logFile == null)
        {
            return loggerBuilder.Build();
        }
        else
        {
            return loggerBuilder.AddLoggingToFile(logFile).Build();
        }
    }
}
