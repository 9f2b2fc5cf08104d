/*
 * Registers "verify" as a parent verb for subcommands. Running it alone throws a CommandException
 * with exit code 0 that shows help.
 */
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;

namespace Lorlemex.NpxMap.Cli;

[Command("verify", Description = "Operations to verify Lorlemex Explore data")]
public class VerifyCommand : ICommand
{
    public ValueTask ExecuteAsync(IConsole console)
    {
        throw new CommandException(
            "This is a verb grouping several verify commands, please refer to the sub commands below.",
            0,
            true
        );
    }
}
