/*
 * Groups the ultima subcommands under one verb; run alone, it throws a CliFx CommandException with
 * exit code 0 and help shown.
 */
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;

namespace Lorlemex.NpxMap.Cli;

[Command("ultima", Description = "Operations for processing ultima data")]

public class UltimaCommand : ICommand
{
    public ValueTask ExecuteAsync(IConsole console)
    {
        throw new CommandException("This is a verb grouping ultima commands, please refer to the sub commands below.", 0, true);
    }
}
