using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;

namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// Command by which operations for generation can be performed
/// </summary>
[Command("generate", Description = "Operations for generation.")]
public class GenerateCommand : ICommand
{
    /// <summary>
    /// Executes the command.
    /// </summary>
    /// <param name="console">An ConsoleWrapper implementation of the console.</param>
    public ValueTask ExecuteAsync(IConsole console)
    {
        // Running the bare verb always ends as an error that shows help.
        throw new CommandException("This is a verb grouping several generate commands, please refer to the sub commands below.", 0, true);
    }
}
