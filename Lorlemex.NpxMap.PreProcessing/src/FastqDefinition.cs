/*
 * Holds the settings for one FASTQ run and converts them into the run metadata stored with the
 * counts output.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.PreProcessing;

public class FastqDefinition
{
    public required FastqInputType InputType { get; set; }
    public List<FileInfo> FastqFiles { get; set; } = new();
    public required ProductType ProductType { get; set; }
    public required string InstrumentId { get; set; }
    public required InstrumentType InstrumentType { get; set; }
    public required string ExperimentName { get; set; }
    public required RunIdentifier UniqueRunIdentifier { get; set; }
    
    /// <summary>
    /// Copies only run identifier, instrument and experiment name; input type, product type and
    /// files stay out of the DTO.
    /// </summary>
    public RunMetadataDto ToRunMetadataDto()
    {
        return new RunMetadataDto
        {
            RunIdentifier = UniqueRunIdentifier,
            InstrumentId = InstrumentId,
            InstrumentType = InstrumentType,
            ExperimentName = ExperimentName,
        };
    }
}
