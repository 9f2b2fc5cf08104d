/*
 * Builds Serilog loggers and installs them as the only Microsoft.Extensions.Logging provider. Each
 * Configure method first gets a level from FromEnvironment, falling back to a host-specific
 * default. It applies that level through LogLevel, adds sinks through the To helpers, and replaces
 * all existing providers with the Serilog one. Every helper returns the same LoggerConfiguration
 * so calls chain, and LoggerFactoryBuilder reuses the helpers to assemble a factory step by step.
 */
using Lorlemex.NpxMap.Common.Logging;
using Microsoft.Extensions.Logging;

using Serilog;
using Serilog.Configuration;
using Serilog.Events;
using Serilog.Extensions.Logging;
using Serilog.Sinks.SystemConsole.Themes;

using System;
using System.IO;
using System.Reactive.Linq;

namespace Lorlemex.NpxMap.Utils.Logging;

/// <summary>
/// Sets up Serilog-backed logging for the CLI, desktop and web hosts, with the minimum level chosen
/// from the LORLEMEX_LOG_LEVEL environment variable.
/// </summary>
public static class LoggerExtensions
{
    /// <summary>
    /// nameof yields the constant's own name, so this is the name of the environment variable. The
    /// values below are the only settings it accepts.
    /// </summary>
    internal const string LORLEMEX_LOG_LEVEL = nameof(LORLEMEX_LOG_LEVEL);
    internal const string TRACE = "trace";
    internal const string DEBUG = "debug";
    internal const string INFORMATION = "info";
    internal const string WARNING = "warn";
    internal const string ERROR = "error";
    internal const string CRITICAL = "crit";

    /// <summary>
    /// Logs at Warning by default, to the console only. Passing true to AddSerilog hands the logger
    /// to the provider, which disposes it when the logging system is disposed.
    /// </summary>
    public static void ConfigureCliLogging(this ILoggingBuilder loggingBuilder)
    {
        var logger = new LoggerConfiguration().LogLevel(FromEnvironment(Microsoft.Extensions.Logging.LogLevel.Warning))
                                              .ToConsole()
                                              .CreateLogger();

        _ = loggingBuilder.ClearProviders()
                          .AddSerilog(logger, true);
    }

    /// <summary>
    /// Logs at Information by default, to the console and to a daily file in logDirectory, where
    /// Serilog inserts the day before the extension. Log.Logger is set too, so code using Serilog's
    /// static Log reaches the same sinks.
    /// </summary>
    public static void ConfigureDesktopLogging(this ILoggingBuilder loggingBuilder, string logDirectory)
    {
        var logger = new LoggerConfiguration().LogLevel(FromEnvironment(Microsoft.Extensions.Logging.LogLevel.Information))
                                              .ToConsole()
                                              .ToRollingFile(Path.Combine(logDirectory, "log_.txt"))
                                              .CreateLogger();

        _ = loggingBuilder.ClearProviders()
                          .AddSerilog(logger, true);

        Log.Logger = logger;
    }

    /// <summary>
    /// Same setup as the CLI: Warning by default and console output only.
    /// </summary>
    public static void ConfigureWebApplicationLogging(this ILoggingBuilder loggingBuilder)
    {
        var logger = new LoggerConfiguration().LogLevel(FromEnvironment(Microsoft.Extensions.Logging.LogLevel.Warning))
                                              .ToConsole()
                                              .CreateLogger();

        _ = loggingBuilder.ClearProviders()
                          .AddSerilog(logger, true);
    }

    /// <summary>
    /// Trace maps to Serilog's Verbose and Critical maps to Fatal. Any other value, such as
    /// LogLevel.None, leaves the configuration untouched, so Serilog's own default minimum of
    /// Information applies.
    /// </summary>
    internal static LoggerConfiguration LogLevel(this LoggerConfiguration loggerConfiguration, Microsoft.Extensions.Logging.LogLevel logLevel)
    {
        return logLevel switch
        {
            Microsoft.Extensions.Logging.LogLevel.Trace => loggerConfiguration.MinimumLevel.Verbose(),
            Microsoft.Extensions.Logging.LogLevel.Debug => loggerConfiguration.MinimumLevel.Debug(),
            Microsoft.Extensions.Logging.LogLevel.Information => loggerConfiguration.MinimumLevel.Information(),
            Microsoft.Extensions.Logging.LogLevel.Warning => loggerConfiguration.MinimumLevel.Warning(),
            Microsoft.Extensions.Logging.LogLevel.Error => loggerConfiguration.MinimumLevel.Error(),
            Microsoft.Extensions.Logging.LogLevel.Critical => loggerConfiguration.MinimumLevel.Fatal(),
            _ => loggerConfiguration
        };
    }

    /// <summary>
    /// The match is exact and case-sensitive: "debug" gives Debug, but "Debug", "warning" or an
    /// unset variable give defaultLogLevel.
    /// </summary>
    internal static Microsoft.Extensions.Logging.LogLevel FromEnvironment(Microsoft.Extensions.Logging.LogLevel defaultLogLevel = Microsoft.Extensions.Logging.LogLevel.Warning)
    {
        return Environment.GetEnvironmentVariable(LORLEMEX_LOG_LEVEL) switch
        {
            TRACE => Microsoft.Extensions.Logging.LogLevel.Trace,
            DEBUG => Microsoft.Extensions.Logging.LogLevel.Debug,
            INFORMATION => Microsoft.Extensions.Logging.LogLevel.Information,
            WARNING => Microsoft.Extensions.Logging.LogLevel.Warning,
            ERROR => Microsoft.Extensions.Logging.LogLevel.Error,
            CRITICAL => Microsoft.Extensions.Logging.LogLevel.Critical,
            _ => defaultLogLevel
        };
    }

    internal static LoggerConfiguration ToConsole(this LoggerConfiguration loggerConfiguration)
    {
        var outputTemplate = "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}";
        // Colour codes are written only when the process is user-interactive; in a service, for
        // example, the output is plain text.
        var theme = Environment.UserInteractive ? AnsiConsoleTheme.Sixteen : ConsoleTheme.None;

        // The sink accepts every level, so filtering is left to the minimum level. With a null
        // standardErrorFromLevel, every level goes to standard output.
        return loggerConfiguration.WriteTo.Console(restrictedToMinimumLevel: LogEventLevel.Verbose,
                                                                     outputTemplate: outputTemplate,
                                                                     formatProvider: null,
                                                                     levelSwitch: null,
                                                                     standardErrorFromLevel: null,
                                                                     theme: theme);
    }

    /// <summary>
    /// Writes to one file with no rolling, using the same full timestamp template as ToRollingFile.
    /// </summary>
    internal static LoggerConfiguration ToFile(this LoggerConfiguration loggerConfiguration, string filePath)
    {
        var outputTemplate = "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}";

        return loggerConfiguration.WriteTo.File(filePath,
                                                outputTemplate: outputTemplate);
    }

    internal static LoggerConfiguration ToRollingFile(this LoggerConfiguration loggerConfiguration, string filePath)
    {
        var outputTemplate = "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}";

        // Setting shared to true lets several processes append to one file, and a new file starts
        // each day.
        return loggerConfiguration.WriteTo.File(filePath,
                                                outputTemplate: outputTemplate,
                                                shared: true,
                                                rollingInterval: RollingInterval.Day);
    }

    internal static LoggerConfiguration ToObserver(this LoggerConfiguration loggerConfiguration, IObserver<LogObject> observer)
    {
        // Do turns each event into a LogObject carrying the level name and the message rendered
        // with its property values. Subscribe is what starts this pipeline; without it, no event
        // would reach the observer. Only OnNext is called on the observer here.
        return loggerConfiguration.WriteTo.Observers(observable =>
        {
            _ = observable.Do(logEvent =>
                             {
                                 LogObject logObject = new(logEvent.Timestamp,
                                                           logEvent.Level.ToString(),
                                                           logEvent.RenderMessage(),
                                                           logEvent.Exception);
                                 observer.OnNext(logObject);
                             })
                          .Subscribe();
        });
    }
}
