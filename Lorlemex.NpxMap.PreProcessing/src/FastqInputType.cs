namespace Lorlemex.NpxMap.PreProcessing;

/// <summary>
/// Where the FASTQ data of a run comes from.
/// </summary>
public enum FastqInputType
{
    FastqFiles,
    FastqFolder,
    Stdin,
}
