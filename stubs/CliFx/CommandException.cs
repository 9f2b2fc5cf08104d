// Stand-in for the CliFx library, written for this project (CliFx is not served here).
namespace CliFx.Exceptions;

/// <summary>
/// Thrown by a command to end with a message on stderr and the given exit code, optionally
/// followed by the command's help.
/// </summary>
public class CommandException(string message, int exitCode = 1, bool showHelp = false, Exception? innerException = null)
    : Exception(message, innerException)
{
    public int ExitCode { get; } = exitCode;

    public bool ShowHelp { get; } = showHelp;
}
