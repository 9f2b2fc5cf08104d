/*
 * Builds Serilog loggers and plugs them into Microsoft.Extensions.Logging. Both public Configure
 * methods follow one chain. FromEnvironment picks a level from the LORLEMEX_LOG_LEVEL variable,
 * the LogLevel extension turns it into a Serilog minimum level, and the To* extensions add sinks
 * before CreateLogger. Each Configure call clears the builder's existing providers first, so
 * Serilog becomes the only provider. ToObserver turns every log event into a LogObject and pushes
 * it to a caller's observer.
 */
using System;
using System.IO;
using System.Reactive.Linq;
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Events;
using Serilog.Sinks.SystemConsole.Themes;

namespace Lorlemex.NpxMap.Common.Logging;

public static class LoggerExtensions {
  internal const string LORLEMEX_LOG_LEVEL = "LORLEMEX_LOG_LEVEL";
  internal const string TRACE = "trace";
  internal const string DEBUG = "debug";
  internal const string INFORMATION = "info";
  internal const string WARNING = "warn";
  internal const string ERROR = "error";
  internal const string CRITICAL = "crit";

  /// Logs to the console
  public static void ConfigureLogging(this ILoggingBuilder loggingBuilder) {
    // Warning is the fallback level here when the variable is unset or not recognised.
    var loggerConfiguration = new LoggerConfiguration()
      .LogLevel(FromEnvironment())
      .ToConsole();

    var logger = loggerConfiguration.CreateLogger();
    loggingBuilder.ClearProviders();
    // dispose: true hands the Serilog logger to the provider, which disposes and flushes it when
    // the provider itself is disposed.
    loggingBuilder.AddSerilog(logger, dispose: true);
  }

  /// Logs to the console and to a daily rolling log file
  public static void ConfigureDesktopLogging(this ILoggingBuilder loggingBuilder, string logDirectory) {
    string logFileName = "log_.txt";

    // Unlike ConfigureLogging, the fallback here is Information, so desktop runs log more by
    // default.
    var loggerConfiguration = new LoggerConfiguration()
      .LogLevel(FromEnvironment(Microsoft.Extensions.Logging.LogLevel.Information))
      .ToConsole()
      .ToRollingFile(Path.Combine(logDirectory, logFileName));

    var logger = loggerConfiguration.CreateLogger();
    loggingBuilder.ClearProviders();
    loggingBuilder.AddSerilog(logger, dispose: true);
    // Also sets Serilog's static Log.Logger, so code that calls Log directly writes to the same
    // console and file sinks.
    Log.Logger = logger;
  }

  public static LoggerConfiguration GetLoggerConfiguration() {
    return new LoggerConfiguration();
  }

  /// Parses log-level from LORLEMEX_LOG_LEVEL environment variable.
  /// Defaults to defaultLogLevel.
  internal static LogLevel FromEnvironment(LogLevel defaultLogLevel = Microsoft.Extensions.Logging.LogLevel.Warning) {
    // Matching is exact and case-sensitive: "info" gives Information, but "INFO", "information" or
    // an unset variable all fall back to defaultLogLevel.
    return Environment.GetEnvironmentVariable(LORLEMEX_LOG_LEVEL) switch {
      TRACE => Microsoft.Extensions.Logging.LogLevel.Trace,
      DEBUG => Microsoft.Extensions.Logging.LogLevel.Debug,
      INFORMATION => Microsoft.Extensions.Logging.LogLevel.Information,
      WARNING => Microsoft.Extensions.Logging.LogLevel.Warning,
      ERROR => Microsoft.Extensions.Logging.LogLevel.Error,
      CRITICAL => Microsoft.Extensions.Logging.LogLevel.Critical,
      _ => defaultLogLevel
    };
  }

  internal static LoggerConfiguration LogLevel(this LoggerConfiguration loggerConfiguration,
                                               LogLevel logLevel) {
    // Trace maps to Serilog Verbose and Critical to Fatal. LogLevel.None matches no arm and leaves
    // the configuration unchanged, so Serilog's own default minimum applies.
    return logLevel switch {
      Microsoft.Extensions.Logging.LogLevel.Trace => loggerConfiguration.MinimumLevel.Verbose(),
      Microsoft.Extensions.Logging.LogLevel.Debug => loggerConfiguration.MinimumLevel.Debug(),
      Microsoft.Extensions.Logging.LogLevel.Information => loggerConfiguration.MinimumLevel.Information(),
      Microsoft.Extensions.Logging.LogLevel.Warning => loggerConfiguration.MinimumLevel.Warning(),
      Microsoft.Extensions.Logging.LogLevel.Error => loggerConfiguration.MinimumLevel.Error(),
      Microsoft.Extensions.Logging.LogLevel.Critical => loggerConfiguration.MinimumLevel.Fatal(),
      _ => loggerConfiguration
    };
  }

  internal static LoggerConfiguration ToConsole(this LoggerConfiguration loggerConfiguration) {
    const string consoleTemplate = "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}";

    // Colours are used only in an interactive session, so redirected output carries no ANSI escape
    // codes.
    var theme = Environment.UserInteractive
      ? AnsiConsoleTheme.Sixteen
      : ConsoleTheme.None;

    return loggerConfiguration.WriteTo.Console(outputTemplate: consoleTemplate, theme: theme);
  }

  internal static LoggerConfiguration ToFile(this LoggerConfiguration loggerConfiguration,
                                             string filePath,
                                             string? template = null) {
    return template == null
      ? loggerConfiguration.WriteTo.File(filePath)
      : loggerConfiguration.WriteTo.File(filePath, outputTemplate: template);
  }

  internal static LoggerConfiguration
    ToRollingFile(this LoggerConfiguration loggerConfiguration, string filePath) {
    // Daily rolling inserts the date before the extension, which gives one file per day. shared:
    // true lets several processes write to the same file.
    return loggerConfiguration.WriteTo.File(filePath, rollingInterval: RollingInterval.Day,
                                            shared: true);
  }

  internal static LoggerConfiguration
    ToObserver(this LoggerConfiguration loggerConfiguration, IObserver<LogObject> observer) {
    // Do runs only while the stream has a subscriber, so the empty Subscribe() call is what makes
    // each event reach the observer.
    return loggerConfiguration.WriteTo.Observers(observable => {
      observable
        .Do(logEvent => {
          var logObject = new LogObject(logEvent.Timestamp,
                                        logEvent.Level.ToString(),
                                        logEvent.RenderMessage(),
                                        logEvent.Exception);
          observer.OnNext(logObject);
        })
        .Subscribe();
    });
  }
}
