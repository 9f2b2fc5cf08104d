namespace Lorlemex.NpxMap.PreProcessing;

/// <summary>
/// The kind of sequencer output a counts folder was made from, written to run_metadata.json.
/// </summary>
public enum PreProcessingDataFormat
{
    Fastq,
    UltimaTrimmerHistogram,
}
