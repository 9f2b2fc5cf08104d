/*
 * Holds version 5 run-level metadata with a list of RunUnitMetadataV5 entries, and an explicit
 * cast turns it into one RunUnitMetadata per run unit. Run-level identifiers, instrument,
 * pre-processing settings, software and timestamp are copied into every entry, while counts file,
 * matched counts, index plate and detected assay library come from each unit.
 */
using System.Collections.Generic;
using System.Linq;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Common;

public class RunMetadataV5
{
    /// <summary>
    /// Required members must be set in every object initializer, so only the software name,
    /// software version, timestamp and run unit list may be left out.
    /// </summary>
    public required int Version { get; set; }
    public required Guid Id { get; set; }
    public required string RunIdentifier { get; set; }
    /// <summary>
    /// Both software defaults are read from SoftwareInformation.Current when an instance is
    /// created, unless the initializer assigns them.
    /// </summary>
    public string PreProcessingSoftwareName { get; set; } =
        SoftwareInformation.Current.SanitizedSoftwareName;
    public string PreProcessingSoftwareVersion { get; set; } =
        SoftwareInformation.Current.Version.ToString();
    public required string InstrumentId { get; set; }
    public required InstrumentType InstrumentType { get; set; }
    public required string ExperimentName { get; set; }
    public required string PreProcessingDataFormat { get; set; }
    public required int PreProcessingMethod { get; set; }
    /// <summary>
    /// Defaults to the creation time in UTC when not assigned.
    /// </summary>
    public DateTimeOffset PreProcessingRunTimestamp { get; set; } = DateTimeOffset.UtcNow;
    public required long Reads { get; set; }
    public List<RunUnitMetadataV5> RunUnits { get; set; } = new();

    /// <summary>
    /// ToList runs the projection at the cast, so a failure while building any entry surfaces
    /// there; an empty RunUnits list gives an empty result.
    /// </summary>
    public static explicit operator List<RunUnitMetadata>(RunMetadataV5 runMetadataV5)
    {
        return runMetadataV5
            .RunUnits.Select(runUnitMetadata =>
            {
                var indexPlateName = IndexPlateNameExtensions.ParseIndexPlateName(
                    runUnitMetadata.IndexPlateName
                );
                var indexListVersion = new IndexListVersion(runUnitMetadata.IndexListVersion);
                var indexPlate = new IndexPlate(indexPlateName, indexListVersion);

                // LibraryNumber is fixed at 1 and Reads is the run-level total, so every entry
                // carries the same Reads; UtcDateTime turns 10:00 at +02:00 into 08:00 UTC.
                var newRunUnitMetadata = new RunUnitMetadata
                {
                    Id = new RunUnitId(runUnitMetadata.Id),
                    RunId = runMetadataV5.Id.ToString(),
                    RunIdentifier = runMetadataV5.RunIdentifier,
                    ExperimentName = runMetadataV5.ExperimentName,
                    InstrumentId = runMetadataV5.InstrumentId,
                    InstrumentType = runMetadataV5.InstrumentType,
                    LibraryNumber = 1,
                    IndexPlate = indexPlate,
                    EstimatedPanel = new EstimatedPanel(runUnitMetadata.DetectedAssayLibrary),
                    IncludedDueToExpansion = runUnitMetadata.IncludedDueToExpansion,
                    PreProcessingDataFormat = runMetadataV5.PreProcessingDataFormat,
                    PreProcessingMethod = runMetadataV5.PreProcessingMethod,
                    PreProcessingSoftware = new PreProcessingSoftware(
                        runMetadataV5.PreProcessingSoftwareName,
                        runMetadataV5.PreProcessingSoftwareVersion
                    ),
                    PreProcessingRunTimestamp = runMetadataV5.PreProcessingRunTimestamp.UtcDateTime,
                    CountsFileName = runUnitMetadata.CountsFileName,
                    MatchedCounts = runUnitMetadata.MatchedCounts,
                    Reads = runMetadataV5.Reads,
                };
                return newRunUnitMetadata;
            })
            .ToList();
    }
}
