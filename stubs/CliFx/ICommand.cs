// Stand-in for the CliFx library, written for this project (CliFx is not served here).
using CliFx.Infrastructure;

namespace CliFx;

/// <summary>
/// A command the application routes to by the name in its <see cref="Attributes.CommandAttribute"/>.
/// </summary>
public interface ICommand
{
    /// <summary>
    /// Runs the command after its options and parameters are bound.
    /// </summary>
    ValueTask ExecuteAsync(IConsole console);
}
