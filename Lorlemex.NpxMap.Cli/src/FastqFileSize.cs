namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// How many reads each generated sequence gets.
/// </summary>
public enum FastqFileSize
{
    Small,
    Medium,
    Large
}
