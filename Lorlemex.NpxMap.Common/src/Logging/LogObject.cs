namespace Lorlemex.NpxMap.Common.Logging;

/// <summary>
/// One log event as handed to an observer: its time, level name, rendered message and exception.
/// </summary>
public record LogObject(DateTimeOffset Timestamp, string Level, string Message, Exception? Exception);
