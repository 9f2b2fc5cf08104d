/*
 * Groups the project sub-commands under one verb; run alone, it throws a CommandException with
 * exit code 0 and showHelp set, so CliFx prints help.
 */
namespace Lorlemex.NpxMap.Cli;

using System.Threading.Tasks;
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;

[Command("project", Description = "Operations on NPX Map projects.")]
public class ProjectCommand : ICommand
{
    public ValueTask ExecuteAsync(IConsole console)
    {
        throw new CommandException(
            "This is a verb grouping several project commands, please refer to the sub commands below.",
            exitCode: 0,
            showHelp: true);
    }
}
