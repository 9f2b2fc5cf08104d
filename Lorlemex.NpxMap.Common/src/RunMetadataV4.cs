/*
 * Converts a V4 run record into the common per-run-unit list in the same way as V2: one
 * RunUnitMetadata per RunUnits entry, in order, each joined to the single library with its
 * LibraryNumber. Beyond V2 it passes on the run-wide data format and software name, plus a
 * preprocessing method taken per library, so units of one run can differ in method while sharing
 * the format. The nested library and run-unit types are what the Libraries and RunUnits lists
 * hold. A parse or lookup failure in any one unit surfaces at ToList and fails the whole
 * conversion.
 */
using System.Collections.Generic;
using System.Linq;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Same layout as V2, but it adds the software name, data format and a per-library preprocessing
/// method.
/// </summary>
public class RunMetadataV4
{
    public string InstrumentId { get; set; } = "";
    public string FlowcellId { get; set; } = "";
    public string FlowcellType { get; set; } = "";
    public string FlowcellSide { get; set; } = "";
    /// <summary>
    /// PreProcessingSoftwareName and PreProcessingVersion are passed together to the two-argument
    /// PreProcessingSoftware constructor, while PreProcessingDataFormat is copied unchanged to
    /// every run unit.
    /// </summary>
    public string PreProcessingSoftwareName { get; set; } = "";
    public string PreProcessingVersion { get; set; } = "";
    public string PreProcessingDataFormat { get; set; } = "";

    public string SequencingRecipeName { get; set; } = "";
    public int Version { get; set; }
    public Guid Id { get; set; }
    public string ExperimentName { get; set; }
    public string InstrumentType { get; set; }
    public int InstrumentRunNumber { get; set; }
    public DateTimeOffset SequencingStartTimestamp { get; set; }
    public DateTimeOffset SequencingEndTimestamp { get; set; }
    /// <summary>
    /// Taken through UtcDateTime, so, as in V2, the time of day is kept and moved to UTC rather
    /// than cut to the date.
    /// </summary>
    public DateTimeOffset PreProcessingRunTimestamp { get; set; }
    public string? IlluminaLibraryId { get; set; }
    /// <summary>
    /// Empty by default; with no RunUnits the result is an empty list and Libraries is never
    /// searched.
    /// </summary>
    public List<LibraryMetadataV4> Libraries { get; set; } = new();
    public List<RunUnitMetadataV4> RunUnits { get; set; } = new();

    /// <summary>
    /// Mapping matches V2, except that PreProcessingMethod comes from the matched library and the
    /// software carries both name and version.
    /// </summary>
    public static explicit operator List<RunUnitMetadata>(RunMetadataV4 runMetadataV4)
    {
        return runMetadataV4
            .RunUnits.Select(runUnitMetadata =>
            {
                // Throws unless exactly one library has the run unit's LibraryNumber, the same
                // rule as in V2.
                var libraryMetadata = runMetadataV4.Libraries.Single(library =>
                    library.LibraryNumber == runUnitMetadata.LibraryNumber
                );
                // Parsing uses the plate name string from the run unit, and any exception it
                // raises inside the lambda surfaces at ToList.
                var indexPlateName = IndexPlateNameExtensions.ParseIndexPlateName(
                    runUnitMetadata.IndexPlate
                );
                var indexListVersion = new IndexListVersion(runUnitMetadata.SampleIndexVersion);
                var indexPlate = new IndexPlate(indexPlateName, indexListVersion);

                // LibraryNumber is read from the library, which equals the run unit's own by the
                // Single predicate. RunId is the Guid in string form, while RunIdentifier is the
                // FlowcellId.
                var newRunUnitMetadata = new RunUnitMetadata
                {
                    Id = new RunUnitId(runUnitMetadata.Id),
                    RunIdentifier = runMetadataV4.FlowcellId,
                    ExperimentName = runMetadataV4.ExperimentName,
                    InstrumentType = InstrumentTypeExtensions.Parse(runMetadataV4.InstrumentType),
                    PreProcessingRunTimestamp = runMetadataV4.PreProcessingRunTimestamp.UtcDateTime,
                    PreProcessingMethod = libraryMetadata.PreProcessingMethod,
                    PreProcessingDataFormat = runMetadataV4.PreProcessingDataFormat,
                    CountsFileName = runUnitMetadata.CountsFileName,
                    LibraryNumber = libraryMetadata.LibraryNumber,
                    IndexPlate = indexPlate,
                    EstimatedPanel = new EstimatedPanel(runUnitMetadata.EstimatedAssayLibrary),
                    RunId = runMetadataV4.Id.ToString(),
                    InstrumentId = runMetadataV4.InstrumentId,
                    PreProcessingSoftware = new PreProcessingSoftware(
                        runMetadataV4.PreProcessingSoftwareName,
                        runMetadataV4.PreProcessingVersion
                    ),
                    MatchedCounts = runUnitMetadata.MatchedCounts,
                    Reads = libraryMetadata.Reads,
                    IlluminaMetadata = new IlluminaMetadata
                    {
                        FlowcellType = runMetadataV4.FlowcellType,
                        FlowcellSide = runMetadataV4.FlowcellSide,
                        SequencingRecipeName = runMetadataV4.SequencingRecipeName,
                        IlluminaLibraryId = runMetadataV4.IlluminaLibraryId,
                        ReadsPassedFilter = libraryMetadata.ReadsPf,
                    },
                };
                return newRunUnitMetadata;
            })
            .ToList();
    }

    /// <summary>
    /// Library-level statistics for V4; libraryFileName and the percentage fields are not mapped.
    /// </summary>
    public class LibraryMetadataV4
    {
        /// <summary>
        /// This is the join key for RunUnitMetadataV4.LibraryNumber, and it must be unique within
        /// Libraries for Single to succeed.
        /// </summary>
        public int LibraryNumber { get; set; }
        /// <summary>
        /// Reads and ReadsPf become the output's Reads and IlluminaMetadata.ReadsPassedFilter for
        /// every run unit on this library.
        /// </summary>
        public long Reads { get; set; }
        public long ReadsPf { get; set; }
        public double PercentPhix { get; set; }
        public double PercentReadsPf { get; set; }
        /// <summary>
        /// Copied as an int into each run unit that refers to this library.
        /// </summary>
        public int PreProcessingMethod { get; set; }
        public string libraryFileName { get; set; } = "";
    }

    /// <summary>
    /// Same shape as RunUnitMetadataV2, nested here so each version keeps its own type.
    /// </summary>
    public class RunUnitMetadataV4
    {
        public Guid Id { get; set; }
        /// <summary>
        /// The required modifier forces object initializers to set CountsFileName and IndexPlate;
        /// IndexPlate is the name string that the conversion parses.
        /// </summary>
        public required string CountsFileName { get; set; }
        public int LibraryNumber { get; set; }
        public required string IndexPlate { get; set; }
        public int SampleIndexVersion { get; set; }
        public long MatchedCounts { get; set; }
        /// <summary>
        /// When this is not set, "NA" is what reaches the EstimatedPanel constructor.
        /// </summary>
        public string EstimatedAssayLibrary { get; set; } = "NA";
    }
}
