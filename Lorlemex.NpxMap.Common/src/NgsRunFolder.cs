/*
 * Describes an unzipped sequencing run folder on disk, built from one of four run-metadata DTO
 * shapes. Each constructor copies the instrument, timing, run identifier and experiment fields and
 * turns the DTO into its list of run units through an explicit cast defined on the DTO. Counts
 * files are then located by joining Root with a run unit's counts file name, either to test that
 * the file exists or to parse it into CountsData.
 */
namespace Lorlemex.NpxMap.Common;

public class NgsRunFolder : INgsRunFolder
{
    public string Root { get; init; }

    public NgsRunFolder(string root, RunMetadataV1Dto runMetadata)
    {
        this.Root = root;

        InstrumentId = runMetadata.InstrumentId;
        // V1, V2 and V4 carry the instrument type as text, so it goes through
        // InstrumentTypeExtensions.Parse; the V5 constructor assigns it directly.
        InstrumentType = InstrumentTypeExtensions.Parse(runMetadata.InstrumentType);
        PreProcessingDate = runMetadata.PreProcessingTimestamp;
        // A null or empty flowcell id leaves RunIdentifier null rather than wrapping an empty
        // value.
        RunIdentifier = string.IsNullOrEmpty(runMetadata.FlowcellId)
            ? null
            : new RunIdentifier(runMetadata.FlowcellId);
        ExperimentName = runMetadata.ExperimentName;
        Metadata = (List<RunUnitMetadata>)runMetadata;
    }

    public NgsRunFolder(string root, RunMetadataV2Dto runMetadata)
    {
        this.Root = root;

        InstrumentId = runMetadata.InstrumentId;
        InstrumentType = InstrumentTypeExtensions.Parse(runMetadata.InstrumentType);
        PreProcessingDate = runMetadata.PreProcessingTimestamp;
        RunIdentifier = string.IsNullOrEmpty(runMetadata.FlowcellId)
            ? null
            : new RunIdentifier(runMetadata.FlowcellId);
        ExperimentName = runMetadata.ExperimentName;
        // Only the V2 and V4 constructors set IlluminaLibraryId; V1 and V5 leave it null.
        IlluminaLibraryId = runMetadata.IlluminaLibraryId;
        Metadata = (List<RunUnitMetadata>)runMetadata;
    }

    public NgsRunFolder(string root, RunMetadataV4Dto runMetadata)
    {
        this.Root = root;

        InstrumentId = runMetadata.InstrumentId;
        InstrumentType = InstrumentTypeExtensions.Parse(runMetadata.InstrumentType);
        PreProcessingDate = runMetadata.PreProcessingTimestamp;
        RunIdentifier = string.IsNullOrEmpty(runMetadata.FlowcellId)
            ? null
            : new RunIdentifier(runMetadata.FlowcellId);
        ExperimentName = runMetadata.ExperimentName;
        IlluminaLibraryId = runMetadata.IlluminaLibraryId;
        Metadata = (List<RunUnitMetadata>)runMetadata;
    }

    public NgsRunFolder(string root, RunMetadataV5Dto runMetadata)
    {
        this.Root = root;

        InstrumentId = runMetadata.InstrumentId;
        InstrumentType = runMetadata.InstrumentType;
        PreProcessingDate = runMetadata.PreProcessingTimestamp;
        // V5 takes the run identifier from its own RunIdentifier field instead of FlowcellId.
        RunIdentifier = string.IsNullOrEmpty(runMetadata.RunIdentifier)
            ? null
            : new RunIdentifier(runMetadata.RunIdentifier);
        ExperimentName = runMetadata.ExperimentName;
        Metadata = (List<RunUnitMetadata>)runMetadata;
    }

    public IEnumerable<RunUnitMetadata> Metadata { get; init; }
    public RunIdentifier? RunIdentifier { get; init; }
    public string InstrumentId { get; init; }
    public InstrumentType? InstrumentType { get; init; }
    public DateTime PreProcessingDate { get; init; }
    public string ExperimentName { get; init; }

    public string? IlluminaLibraryId { get; init; }

    public bool CountsFileExists(RunUnitMetadata runUnitMetadata)
    {
        return File.Exists(Path.Join(this.Root, runUnitMetadata.CountsFileName));
    }

    public CountsData GetCountsFile(RunUnitMetadata runUnitMetadata)
    {
        // The path is built the same way as in CountsFileExists; no existence check is made here.
        var countsFileName = Path.Join(this.Root, runUnitMetadata.CountsFileName);
        return Parsers.ParseCounts(new StreamReader(countsFileName));
    }
}
