namespace Lorlemex.NpxMap.PreProcessing;

/// <summary>
/// Line source for FASTQ data read from standard input. Internal, so it does not clash with the
/// command line framework's console type in files that import both namespaces.
/// </summary>
internal interface IConsole
{
    string? ReadLine();
}
