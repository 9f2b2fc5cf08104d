/*
 * Gives the CLI its own logging entry point, delegating to the shared logging setup.
 */
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common.Logging;


namespace Lorlemex.NpxMap.Cli;

internal static class LoggerConfiguration
{
    public static void ConfigureCliLogging(this ILoggingBuilder loggingBuilder)
    {
        loggingBuilder.ConfigureLogging();
    }
}
