/*
 * Turns a V2 run record into the common per-run-unit list, producing one RunUnitMetadata for each
 * entry in RunUnits, in the same order. Run-wide fields such as FlowcellId, InstrumentId,
 * PreProcessingVersion and SequencingRecipeName are copied onto every output item. Per-unit fields
 * come from the run unit, while Reads, ReadsPf and LibraryNumber come from the library matched by
 * number. Libraries that no run unit refers to produce no output, and an empty RunUnits gives an
 * empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// V2 layout keeps run units and libraries in separate lists, and each run unit refers to its
/// library by LibraryNumber.
/// </summary>
public class RunMetadataV2
{
    /// <summary>
    /// Defaulting to the empty string means an instance built without these values passes "" rather
    /// than null into every converted run unit.
    /// </summary>
    public string InstrumentId { get; set; } = "";
    public string FlowcellId { get; set; } = "";
    public string FlowcellType { get; set; } = "";
    public string FlowcellSide { get; set; } = "";
    public string PreProcessingVersion { get; set; } = "";
    public string SequencingRecipeName { get; set; } = "";
    public int Version { get; set; }
    public Guid Id { get; set; }
    public string ExperimentName { get; set; }
    public string InstrumentType { get; set; }
    public int InstrumentRunNumber { get; set; }
    public int PanelPlateCount { get; set; }
    public DateTimeOffset SequencingStartTimestamp { get; set; }
    public DateTimeOffset SequencingEndTimestamp { get; set; }
    /// <summary>
    /// Converted with UtcDateTime, so the time of day is kept and shifted to UTC, e.g. 10:00 at
    /// +02:00 becomes 08:00 with Kind Utc, unlike V1, which keeps only the date part.
    /// </summary>
    public DateTimeOffset PreProcessingRunTimestamp { get; set; }
    /// <summary>
    /// May be null; it is handed to IlluminaMetadata unchanged, so the output's IlluminaLibraryId
    /// can be null too.
    /// </summary>
    public string? IlluminaLibraryId { get; set; }
    /// <summary>
    /// Both lists start empty so the conversion can enumerate them even when they are never
    /// assigned.
    /// </summary>
    public List<LibraryMetadataV2> Libraries { get; set; } = new();
    public List<RunUnitMetadataV2> RunUnits { get; set; } = new();

    /// <summary>
    /// Each run unit takes its Reads and LibraryNumber from its library, while MatchedCounts comes
    /// from the run unit itself.
    /// </summary>
    public static explicit operator List<RunUnitMetadata>(RunMetadataV2 runMetadataV2)
    {
        // Select is lazy and ToList runs it once. Because Single scans all of Libraries for each
        // run unit, the work grows with the number of run units times the number of libraries.
        return runMetadataV2
            .RunUnits.Select(runUnitMetadata =>
            {
                // Single throws if no library or more than one library has this number, so every
                // LibraryNumber in RunUnits must match exactly one entry in Libraries.
                var libraryMetadata = runMetadataV2.Libraries.Single(library =>
                    library.LibraryNumber == runUnitMetadata.LibraryNumber
                );
                // Here the plate name is read from the run unit's IndexPlate string, rather than
                // derived from a reservoir end sample number as in V1.
                var indexPlateName = IndexPlateNameExtensions.ParseIndexPlateName(
                    runUnitMetadata.IndexPlate
                );
                var indexListVersion = new IndexListVersion(runUnitMetadata.SampleIndexVersion);
                var indexPlate = new IndexPlate(indexPlateName, indexListVersion);

                var newRunUnitMetadata = new RunUnitMetadata
                {
                    Id = new RunUnitId(runUnitMetadata.Id),
                    RunIdentifier = runMetadataV2.FlowcellId,
                    ExperimentName = runMetadataV2.ExperimentName,
                    InstrumentType = InstrumentTypeExtensions.Parse(runMetadataV2.InstrumentType),
                    PreProcessingRunTimestamp = runMetadataV2.PreProcessingRunTimestamp.UtcDateTime,
                    CountsFileName = runUnitMetadata.CountsFileName,
                    LibraryNumber = libraryMetadata.LibraryNumber,
                    IndexPlate = indexPlate,
                    EstimatedPanel = new EstimatedPanel(runUnitMetadata.EstimatedAssayLibrary),
                    RunId = runMetadataV2.Id.ToString(),
                    InstrumentId = runMetadataV2.InstrumentId,
                    PreProcessingSoftware = new PreProcessingSoftware(
                        runMetadataV2.PreProcessingVersion
                    ),
                    MatchedCounts = runUnitMetadata.MatchedCounts,
                    Reads = libraryMetadata.Reads,
                    IlluminaMetadata = new IlluminaMetadata
                    {
                        FlowcellType = runMetadataV2.FlowcellType,
                        FlowcellSide = runMetadataV2.FlowcellSide,
                        SequencingRecipeName = runMetadataV2.SequencingRecipeName,
                        IlluminaLibraryId = runMetadataV2.IlluminaLibraryId,
                        ReadsPassedFilter = libraryMetadata.ReadsPf,
                    },
                };
                return newRunUnitMetadata;
            })
            .ToList();
    }
}
