namespace Lorlemex.NpxMap.PreProcessing;

/// <summary>
/// Read corrections applied when mapping reads to barcodes; the combined value is written to
/// run_metadata.json as the pre-processing method bitmask.
/// </summary>
[Flags]
public enum SequenceCorrection
{
    None = 0,
    LorlemexShift = 1,
    IlluminaTAtoTC = 2,
    UltimaHomopolymer = 4,
}
