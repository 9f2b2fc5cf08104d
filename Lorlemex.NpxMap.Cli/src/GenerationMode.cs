namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// Read structure of the generated FASTQ sequences.
/// </summary>
public enum GenerationMode
{
    RunUnitDarkCycles24,
    RunUnitDarkCycles24TTTC,
    RunUnitCycles66,
    RunUnitHomopolymerError66
}
