/*
 * Carries a run's identifier, instrument details and optional experiment name as a value-typed
 * record.
 */
using System.Xml.Serialization;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.PreProcessing;

public record struct RunMetadataDto
{
    public required RunIdentifier RunIdentifier { get; set; }

    public required string InstrumentId { get; set; }

    public required InstrumentType InstrumentType { get; set; }

    /// <summary>
    /// The only member callers may leave out; it then stays null.
    /// </summary>
    public string? ExperimentName { get; set; }
}
