/*
 * Implements IConsole by returning Console.ReadLine, which yields null at end of input.
 */
namespace Lorlemex.NpxMap.PreProcessing;

using System;
using System.Text.Json;

using Common;

internal class ConsoleWrapper : IConsole
{
    public string? ReadLine()
    {
        return Console.ReadLine();
    }
}
