/*
 * Defines the schema-annotated shapes of run metadata in format versions 2, 4 and 5, and turns
 * each into a flat list of RunUnitMetadata with one entry per run unit. In versions 2 and 4,
 * per-library read counts are kept apart from run units and joined to them by LibraryNumber.
 * Version 5 has no libraries and holds a single run-level read count. Each conversion copies the
 * run-level fields into every run unit's record, so those values repeat across the list. The Title
 * and Description attributes feed schema generation, and JsonExclude keeps the computed timestamp
 * out of the generated schema.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Json.Schema.Generation;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Version 2 layout: run-level instrument and flowcell fields, plus Libraries and RunUnits lists
/// that are linked through LibraryNumber.
/// </summary>
[Title("ngs2counts run_metadata version 2")]
[Description("Contains information about the run collected from different files and sources.")]
public class RunMetadataV2Dto
{
    [Description("Version of this data format")]
    public int Version { get; set; }

    [Description("Unique id")]
    public Guid Id { get; set; }

    [Description("The id of the instrument used for this run.")]
    public string InstrumentId { get; set; } = "";

    /// <summary>
    /// This property has no initializer, so it stays null when it is never set, and the conversion
    /// copies that null into every run unit.
    /// </summary>
    [Description("The name of the experiment given the sequencing instrument by the operator.")]
    public string ExperimentName { get; set; }

    [Description("The id of the flowcell used for this run.")]
    public string FlowcellId { get; set; } = "";

    [Description("The flowcell type used for this run.")]
    public string FlowcellType { get; set; } = "";

    [Description("The side of the instrument the flowcell was loaded into.")]
    public string FlowcellSide { get; set; } = "";

    [Description("Instrument type label.")]
    public string InstrumentType { get; set; }

    [Description("The sequential run number of the instrument.")]
    public int InstrumentRunNumber { get; set; }

    [Description("Number of panel plates in run (run units).")]
    public int PanelPlateCount { get; set; }

    [Description("The version of the pre-processing software")]
    public string PreProcessingVersion { get; set; } = "";

    [Description("The sequencing recipe name.")]
    public string SequencingRecipeName { get; set; } = "";

    /// <summary>
    /// Because this is required, any object initializer must set it.
    /// </summary>
    [Description("The time when sequencing started.")]
    public required string SequencingStartTimestamp { get; set; }

    [Description("The time when sequencing was finished.")]
    public required string SequencingEndTimestamp { get; set; }

    /// <summary>
    /// This must be text that DateTimeOffset.Parse accepts, because PreProcessingTimestamp parses
    /// it every time it is read.
    /// </summary>
    [Description("The time this pre-processing software was run.")]
    public required string PreProcessingRunTimestamp { get; set; }

    [Description("The library id of the instrument run, applicable for NovaSeq6000 and NovaSeqX.")]
    public string IlluminaLibraryId { get; set; }

    /// <summary>
    /// This defaults to an empty list. If it is empty while RunUnits is not, the conversion throws
    /// on the library lookup.
    /// </summary>
    [Description("Information about each library in the run.")]
    public List<LibraryMetadataV2Dto> Libraries { get; set; } = new List<LibraryMetadataV2Dto>();

    /// <summary>
    /// If this list is empty, the conversion returns an empty list.
    /// </summary>
    [Description("Information about each run unit in the run.")]
    public List<RunUnitMetadataV2Dto> RunUnits { get; set; } = new List<RunUnitMetadataV2Dto>();

    /// <summary>
    /// This is recomputed on every read. It parses the stored text using the current culture and
    /// converts it to UTC: a clock time of 12:00 with a +02:00 offset gives 10:00 UTC. Text without
    /// an offset is taken as local time, and text that cannot be parsed throws FormatException.
    /// </summary>
    [JsonExclude]
    public DateTime PreProcessingTimestamp =>
        DateTimeOffset.Parse(PreProcessingRunTimestamp).UtcDateTime;

    /// <summary>
    /// Called as (List&lt;RunUnitMetadata&gt;)dto. Each run unit finds its library with Single, so
    /// the cast throws InvalidOperationException when no library, or more than one, has the unit's
    /// LibraryNumber. For example, with libraries 1 and 2, a unit on library 2 receives library 2's
    /// Reads and ReadsPf.
    /// </summary>
    public static explicit operator List<RunUnitMetadata>(RunMetadataV2Dto runMetadataV2)
    {
        var runUnitResults = new List<RunUnitMetadata>();
        // AddRange enumerates the lazy Select immediately, so lookup, parse or timestamp failures
        // surface during the cast itself.
        runUnitResults.AddRange(runMetadataV2.RunUnits.Select(runUnitMetadata =>
        {
            var libraryMetadata = runMetadataV2.Libraries
                .Single(library => library.LibraryNumber == runUnitMetadata.LibraryNumber);
            // The plate text is parsed by ParseIndexPlateName and then paired with
            // SampleIndexVersion to form the IndexPlate.
            var indexPlateName = runUnitMetadata.IndexPlate.ParseIndexPlateName();
            var indexListVersion = new IndexListVersion(runUnitMetadata.SampleIndexVersion);
            var indexPlate = new IndexPlate(indexPlateName, indexListVersion);

            // RunIdentifier is taken from FlowcellId, and RunId is the run Guid as a string. Reads
            // and ReadsPassedFilter come from the matched library, not from the run unit. Version
            // 2 has only a version string for the software, so PreProcessingSoftware is built from
            // PreProcessingVersion alone.
            return new RunUnitMetadata
            {
                Id = new RunUnitId(runUnitMetadata.Id),
                RunIdentifier = runMetadataV2.FlowcellId,
                ExperimentName = runMetadataV2.ExperimentName,
                InstrumentType = InstrumentTypeExtensions.Parse(runMetadataV2.InstrumentType),
                PreProcessingRunTimestamp = runMetadataV2.PreProcessingTimestamp,
                CountsFileName = runUnitMetadata.CountsFileName,
                LibraryNumber = libraryMetadata.LibraryNumber,
                IndexPlate = indexPlate,
                EstimatedPanel = new EstimatedPanel(runUnitMetadata.EstimatedAssayLibrary),
                RunId = runMetadataV2.Id.ToString(),
                InstrumentId = runMetadataV2.InstrumentId,
                PreProcessingSoftware = new PreProcessingSoftware(runMetadataV2.PreProcessingVersion),
                MatchedCounts = runUnitMetadata.MatchedCounts,
                Reads = libraryMetadata.Reads,
                IlluminaMetadata = new IlluminaMetadata
                {
                    FlowcellType = runMetadataV2.FlowcellType,
                    FlowcellSide = runMetadataV2.FlowcellSide,
                    SequencingRecipeName = runMetadataV2.SequencingRecipeName,
                    ReadsPassedFilter = libraryMetadata.ReadsPf,
                    IlluminaLibraryId = runMetadataV2.IlluminaLibraryId
                }
            };
        }));

        return runUnitResults;
    }
}

/// <summary>
/// Per-library read statistics. The conversion reads only LibraryNumber, Reads and ReadsPf.
/// </summary>
[Description("Contains information about a library.")]
public class LibraryMetadataV2Dto
{
    [Description("The library number.")]
    public int LibraryNumber { get; set; }

    [Description("Total number of reads for this library.")]
    public long Reads { get; set; }

    [Description("The number of reads passing filter for this library.")]
    public long ReadsPf { get; set; }

    [Description("Percentage of reads passing filter for this library.")]
    public double PercentReadsPf { get; set; }

    [Description("The average measured percent PhiX for this library.")]
    public double PercentPhix { get; set; }
}

/// <summary>
/// One run unit. Its LibraryNumber must match exactly one entry in the run's Libraries, or the
/// conversion throws.
/// </summary>
[Description("Contains information about a run unit.")]
public class RunUnitMetadataV2Dto
{
    [Description("Unique id.")]
    public Guid Id { get; set; }

    [Description(" The name of the file containing the counts data.")]
    public required string CountsFileName { get; set; }

    [Description("The library that this run unit was generated from.")]
    public int LibraryNumber { get; set; }

    [Description("One of ['1', '2', '3', '4', 'A', 'B'].")]
    public required string IndexPlate { get; set; }

    /// <summary>
    /// This becomes the IndexListVersion half of the unit's IndexPlate.
    /// </summary>
    [Description(
        "The first number in the sample index 'i0XYZ'. Each version represents a new set of index barcodes.")]
    public int SampleIndexVersion { get; set; }

    [Description("Number of counts that could be matched to a valid barcode combination for this run unit.")]
    public long MatchedCounts { get; set; }

    /// <summary>
    /// This defaults to "NA" when unset and is passed unchanged to EstimatedPanel.
    /// </summary>
    [Description("Assay library type estimated from counts profile or NA if it can't be determined.")]
    public string EstimatedAssayLibrary { get; set; } = "NA";
}

/// <summary>
/// Version 4 follows the version 2 shape and join, and adds the software name, the processed data
/// format, optional Annotations and a per-library PreProcessingMethod.
/// </summary>
[Title("ngs2counts run_metadata version 4")]
[Description("Contains information about the run collected from different files and sources.")]
public class RunMetadataV4Dto
{
    [Description("Version of this data format")]
    public int Version { get; set; }

    [Description("Unique id")]
    public Guid Id { get; set; }

    [Description("The id of the instrument used for this run.")]
    public string InstrumentId { get; set; } = "";

    [Description("The name of the experiment given the sequencing instrument by the operator.")]
    public string ExperimentName { get; set; }

    [Description("The id of the flowcell used for this run.")]
    public string FlowcellId { get; set; } = "";

    [Description("The flowcell type used for this run.")]
    public string FlowcellType { get; set; } = "";

    [Description("The side of the instrument the flowcell was loaded into.")]
    public string FlowcellSide { get; set; } = "";

    [Description("Instrument type label.")]
    public string InstrumentType { get; set; }

    [Description("The sequential run number of the instrument.")]
    public int InstrumentRunNumber { get; set; }

    [Description("The name of the pre-processing software.")]
    public string PreProcessingSoftwareName { get; set; } = "";

    [Description("The version of the pre-processing software")]
    public string PreProcessingVersion { get; set; } = "";

    [Description("The data format that was processed.")]
    public string PreProcessingDataFormat { get; set; } = "";

    [Description("The sequencing recipe name.")]
    public string SequencingRecipeName { get; set; } = "";

    [Description("The time when sequencing started.")]
    public required string SequencingStartTimestamp { get; set; }

    [Description("The time when sequencing was finished.")]
    public required string SequencingEndTimestamp { get; set; }

    [Description("The time this pre-processing software was run.")]
    public required string PreProcessingRunTimestamp { get; set; }

    [Description("The library id of the instrument run, applicable for NovaSeq6000 and NovaSeqX.")]
    public string IlluminaLibraryId { get; set; }

    /// <summary>
    /// This is optional. When it is null, the conversion leaves each run unit's Annotations
    /// untouched; otherwise the dictionary is assigned to every run unit.
    /// </summary>
    [Description("Annotations specific to this preprocessing run, includes program arguments from preprocessing software")]
    public Dictionary<string, string>? Annotations { get; set; }

    [Description("Information about each library in the run.")]
    public List<LibraryMetadataV4Dto> Libraries { get; set; } = new List<LibraryMetadataV4Dto>();

    [Description("Information about each run unit in the run.")]
    public List<RunUnitMetadataV4Dto> RunUnits { get; set; } = new List<RunUnitMetadataV4Dto>();

    [JsonExclude]
    public DateTime PreProcessingTimestamp =>
        DateTimeOffset.Parse(PreProcessingRunTimestamp).UtcDateTime;

    /// <summary>
    /// This works like the version 2 cast and fails the same way on a missing or duplicated
    /// LibraryNumber. It also fills PreProcessingMethod from the matched library and
    /// PreProcessingDataFormat from the run, and builds PreProcessingSoftware from both the name
    /// and the version.
    /// </summary>
    public static explicit operator List<RunUnitMetadata>(RunMetadataV4Dto runMetadataV4)
    {
        var runUnitResults = new List<RunUnitMetadata>();
        runUnitResults.AddRange(runMetadataV4.RunUnits.Select(runUnitMetadata =>
        {
            var libraryMetadata = runMetadataV4.Libraries
                .Single(library => library.LibraryNumber == runUnitMetadata.LibraryNumber);
            // The plate text is combined with SampleIndexVersion into the unit's IndexPlate, as in
            // version 2.
            var indexPlateName = runUnitMetadata.IndexPlate.ParseIndexPlateName();
            var indexListVersion = new IndexListVersion(runUnitMetadata.SampleIndexVersion);
            var indexPlate = new IndexPlate(indexPlateName, indexListVersion);

            // Units that share a library get the same PreProcessingMethod, Reads and ReadsPf. The
            // run-level fields are repeated on every unit.
            var runUnitMetadataResult = new RunUnitMetadata
            {
                Id = new RunUnitId(runUnitMetadata.Id),
                RunIdentifier = runMetadataV4.FlowcellId,
                ExperimentName = runMetadataV4.ExperimentName,
                InstrumentType = InstrumentTypeExtensions.Parse(runMetadataV4.InstrumentType),
                PreProcessingRunTimestamp = runMetadataV4.PreProcessingTimestamp,
                PreProcessingMethod = libraryMetadata.PreProcessingMethod,
                PreProcessingDataFormat = runMetadataV4.PreProcessingDataFormat,
                CountsFileName = runUnitMetadata.CountsFileName,
                LibraryNumber = libraryMetadata.LibraryNumber,
                IndexPlate = indexPlate,
                EstimatedPanel = new EstimatedPanel(runUnitMetadata.EstimatedAssayLibrary),
                RunId = runMetadataV4.Id.ToString(),
                InstrumentId = runMetadataV4.InstrumentId,
                PreProcessingSoftware = new PreProcessingSoftware(runMetadataV4.PreProcessingSoftwareName,
                    runMetadataV4.PreProcessingVersion),
                MatchedCounts = runUnitMetadata.MatchedCounts,
                Reads = libraryMetadata.Reads,
                IlluminaMetadata = new IlluminaMetadata
                {
                    FlowcellType = runMetadataV4.FlowcellType,
                    FlowcellSide = runMetadataV4.FlowcellSide,
                    SequencingRecipeName = runMetadataV4.SequencingRecipeName,
                    ReadsPassedFilter = libraryMetadata.ReadsPf,
                    IlluminaLibraryId = runMetadataV4.IlluminaLibraryId
                }
            };

            // Assigning only when present avoids replacing RunUnitMetadata's Annotations with null
            // when the input has none.
            if (runMetadataV4.Annotations != null)
            {
                runUnitMetadataResult.Annotations = runMetadataV4.Annotations;
            }
            return runUnitMetadataResult;
        }));

        return runUnitResults;
    }
}

/// <summary>
/// Per-library statistics. The conversion reads LibraryNumber, Reads, ReadsPf and
/// PreProcessingMethod.
/// </summary>
[Description("Contains information about a library.")]
public class LibraryMetadataV4Dto
{
    [Description("The library number.")]
    public int LibraryNumber { get; set; }

    [Description("Library file name.")]
    public string libraryFileName { get; set; } = "";

    [Description("Total number of reads for this library.")]
    public long Reads { get; set; }

    [Description("The number of reads passing filter for this library.")]
    public long ReadsPf { get; set; }

    [Description("The average measured percent PhiX for this library.")]
    public double PercentPhix { get; set; }

    [Description("Percentage of reads passing filter for this library.")]
    public double PercentReadsPf { get; set; }

    /// <summary>
    /// This is stored per library here, so each run unit takes the value of the library it points
    /// to.
    /// </summary>
    [Description("The method used for preprocessing.")]
    public int PreProcessingMethod { get; set; }
}

/// <summary>
/// This has the same shape as the version 2 run unit and follows the same rule that its
/// LibraryNumber must match exactly one library.
/// </summary>
[Description("Contains information about a run unit.")]
public class RunUnitMetadataV4Dto
{
    [Description("Unique id.")]
    public Guid Id { get; set; }

    [Description(" The name of the file containing the counts data.")]
    public required string CountsFileName { get; set; }

    [Description("The library that this run unit was generated from.")]
    public int LibraryNumber { get; set; }

    [Description("One of ['1', '2', '3', '4', 'A', 'B'].")]
    public required string IndexPlate { get; set; }

    [Description(
        "The first number in the sample index 'i0XYZ'. Each version represents a new set of index barcodes.")]
    public int SampleIndexVersion { get; set; }

    [Description("Number of counts that could be matched to a valid barcode combination for this run unit.")]
    public long MatchedCounts { get; set; }

    [Description("Assay library type estimated from counts profile or NA if it can't be determined.")]
    public string EstimatedAssayLibrary { get; set; } = "NA";
}

/// <summary>
/// Version 5 has no libraries: Reads and PreProcessingMethod are run-level, and RunIdentifier is
/// stored directly instead of being taken from a flowcell id. InstrumentType is held as the enum,
/// so no text parsing is needed, and almost every property is required. The software name, version
/// and run timestamp default to values from the running process when the object is created.
/// </summary>
[Title("NPX Map run_metadata version 5")]
[Description("Contains information about the run collected from different files and sources.")]
public class RunMetadataV5Dto
{
    [Description("Version of this data format")]
    public required int Version { get; set; }

    [Description("Unique id")]
    public required Guid Id { get; set; }

    [Description("Unique identifier of the run set by instrument or operator.")]
    public required string RunIdentifier { get; set; }

    [Description("The id of the instrument used for this run.")]
    public required string InstrumentId { get; set; }

    /// <summary>
    /// This is typed as InstrumentType rather than text, so the conversion copies it without
    /// calling InstrumentTypeExtensions.Parse.
    /// </summary>
    [Description("Instrument type label.")]
    public required InstrumentType InstrumentType { get; set; }

    [Description("The name of the experiment given the sequencing instrument by the operator.")]
    public required string ExperimentName { get; set; }

    /// <summary>
    /// These initializers read SoftwareInformation.Current when the object is constructed, and any
    /// value set afterwards replaces them.
    /// </summary>
    [Description("The name of the pre-processing software.")]
    public string PreProcessingSoftwareName { get; set; } = SoftwareInformation.Current.SanitizedSoftwareName;

    [Description("The version of the pre-processing software")]
    public string PreProcessingSoftwareVersion { get; set; } = SoftwareInformation.Current.Version.ToString();

    [Description("The data format that was processed.")]
    public required string PreProcessingDataFormat { get; set; }

    /// <summary>
    /// The bitmask is copied unchanged to every run unit.
    /// </summary>
    [Description("Bitmask of the set of pre-processing methods applied to this run.")]
    public required int PreProcessingMethod { get; set; }

    /// <summary>
    /// This single run-level count is copied into the Reads of every run unit.
    /// </summary>
    [Description("Total number of reads for this run/library.")]
    public required long Reads { get; set; }

    /// <summary>
    /// This defaults to DateTime.UtcNow at construction, formatted by ToIso8601String, and
    /// PreProcessingTimestamp parses it.
    /// </summary>
    [Description("The time this pre-processing software was run.")]
    public string PreProcessingRunTimestamp { get; set; } = DateTime.UtcNow.ToIso8601String();

    [Description("Information about each run unit in the run.")]
    public List<RunUnitMetadataV5Dto> RunUnits { get; set; } = new List<RunUnitMetadataV5Dto>();

    [JsonExclude]
    public DateTime PreProcessingTimestamp =>
        DateTimeOffset.Parse(PreProcessingRunTimestamp).UtcDateTime;

    /// <summary>
    /// There is no library join, so the lookup failure of versions 2 and 4 cannot happen here.
    /// LibraryNumber is fixed at 1 for every unit, and IlluminaMetadata and Annotations are not
    /// set.
    /// </summary>
    public static explicit operator List<RunUnitMetadata>(RunMetadataV5Dto runMetadataV5)
    {
        var runUnitResults = new List<RunUnitMetadata>();
        runUnitResults.AddRange(runMetadataV5.RunUnits.Select(runUnitMetadata =>
        {
            // The plate name is parsed and paired with IndexListVersion to form the IndexPlate.
            var indexPlateName = runUnitMetadata.IndexPlateName.ParseIndexPlateName();
            var indexListVersion = new IndexListVersion(runUnitMetadata.IndexListVersion);
            var indexPlate = new IndexPlate(indexPlateName, indexListVersion);

            // DetectedAssayLibrary fills EstimatedPanel, and IncludedDueToExpansion is carried
            // through as is. All other values except CountsFileName and MatchedCounts are
            // run-level.
            var runUnitMetadataResult = new RunUnitMetadata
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
                PreProcessingSoftware = new PreProcessingSoftware(runMetadataV5.PreProcessingSoftwareName,
                    runMetadataV5.PreProcessingSoftwareVersion),
                PreProcessingRunTimestamp = runMetadataV5.PreProcessingTimestamp,
                CountsFileName = runUnitMetadata.CountsFileName,
                MatchedCounts = runUnitMetadata.MatchedCounts,
                Reads = runMetadataV5.Reads,
            };

            return runUnitMetadataResult;
        }));

        return runUnitResults;
    }
}

/// <summary>
/// Compared with earlier versions, IndexPlate and SampleIndexVersion appear here as IndexPlateName
/// and IndexListVersion, LibraryNumber is dropped, and IncludedDueToExpansion is added.
/// </summary>
[Description("Contains information about a run unit.")]
public class RunUnitMetadataV5Dto
{
    [Description("Unique id.")]
    public required Guid Id { get; set; }

    [Description("The name of the file containing the counts data.")]
    public required string CountsFileName { get; set; }

    [Description("The name index plate associated with this run unit.")]
    public required string IndexPlateName { get; set; }

    [Description(
        "The version of the sample indices for this run unit.")]
    public required int IndexListVersion { get; set; }

    [Description("Whether this run unit was detected or included based on expansion rules.")]
    public required bool IncludedDueToExpansion { get; set; }

    [Description("Number of counts that could be matched to a valid barcode combination for this run unit.")]
    public required long MatchedCounts { get; set; }

    /// <summary>
    /// The "NA" initializer runs first, but because the property is required, an object initializer
    /// must still set it explicitly.
    /// </summary>
    [Description("Assay library type estimated from counts profile or NA if it can't be determined.")]
    public required string DetectedAssayLibrary { get; set; } = "NA";
}
