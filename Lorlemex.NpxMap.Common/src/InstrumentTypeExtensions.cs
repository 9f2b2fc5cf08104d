namespace Lorlemex.NpxMap.Common
{
    /// <summary>
    /// Maps instrument names to types and classifies them; only AVITI, DNBSEQT7 and UG100 are
    /// listed as supported.
    /// </summary>
    public static class InstrumentTypeExtensions
    {
        /// <summary>
        /// Parse the Platform name
        /// </summary>
        /// <param name="instrumentType">The instrument_type string from run_info.yml</param>
        public static InstrumentType? Parse(this string? instrumentType) =>
        instrumentType switch
        {
            "NextSeq 500/550" => InstrumentType.NextSeq550,
            "NextSeq 1000/2000" => InstrumentType.NextSeq2000,
            "NextSeq 1000" => InstrumentType.NextSeq1000,
            "NextSeq 2000" => InstrumentType.NextSeq2000,
            "NovaSeq 6000" => InstrumentType.NovaSeq6000,
            "NovaSeqX" => InstrumentType.NovaSeqX,
            "NovaSeqXPlus" => InstrumentType.NovaSeqXPlus,
            "AVITI" => InstrumentType.AVITI,
            "T7" => InstrumentType.DNBSEQT7,
            "UG100" => InstrumentType.UG100,
            "UG 100" => InstrumentType.UG100,
            "G4" => InstrumentType.G4,
            _ => (Enum.TryParse(instrumentType, out InstrumentType parsedValue)) ? parsedValue : null
        };

        /// <summary>
        /// Check if a platform is an Illumina instrument.
        /// </summary>
        public static bool IsIlluminaInstrument(this InstrumentType instrumentType) =>
        instrumentType switch
        {
            InstrumentType.NextSeq550 => true,
            InstrumentType.NextSeq1000 => true,
            InstrumentType.NextSeq2000 => true,
            InstrumentType.NovaSeq6000 => true,
            InstrumentType.NovaSeqX => true,
            InstrumentType.NovaSeqXPlus => true,
            _ => false
        };

        /// <summary>
        /// Check if the instrument delivers FASTQ input supported by the NPX_MAP pipeline
        /// </summary>
        public static bool IsFastqSupported(this InstrumentType instrumentType) =>
        instrumentType switch
        {
            InstrumentType.AVITI => true,
            InstrumentType.DNBSEQT7 => true,
            _ => false
        };

        /// <summary>
        /// Returns true if the instrument is an Ultima instrument
        /// </summary>
        public static bool IsUltimaSupported(this InstrumentType instrumentType) =>
        instrumentType switch
        {
            InstrumentType.UG100 => true,
            _ => false
        };

        /// <summary>
        /// Get a list of all instruments supported on the NPX_MAP pipeline
        /// </summary>
        public static IEnumerable<InstrumentType> GetSupported() =>
            [
                InstrumentType.AVITI,
                InstrumentType.DNBSEQT7,
                InstrumentType.UG100,
            ];
    }
}
