/*
 * Holds an output directory, using the current working directory when the given path is blank, and
 * creates it at construction so later writers can assume it exists.
 */
namespace Lorlemex.NpxMap.Cli;

public readonly struct Output
{
    public string Value { get; init; }
   
    public Output(string directory)
    {
        Value = string.IsNullOrWhiteSpace(directory) ? Directory.GetCurrentDirectory() : directory;
        Directory.CreateDirectory(Value);
    }

    public DirectoryInfo GetDirectory()
    {
        return new DirectoryInfo(Value);
    }
}
