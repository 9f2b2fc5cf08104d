/*
 * Builds a run folder held in memory from detected run units. The constructor turns the units and
 * the run's metadata into version-5 run metadata plus a list of counts filled in the same loop,
 * one per unit in input order. CountsFileExists and GetCountsFile find a unit by Id, and
 * GetCountsFile then picks its counts by position. WriteCountsFolder writes each unit's counts as
 * a semicolon-separated CSV under output/Root, then the run metadata as JSON in the same folder.
 */
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.PreProcessing;

internal class InMemoryNgsRunFolder : INgsRunFolder
{
    private readonly RunMetadataV5Dto _runMetadata;

    /// <summary>
    /// Index i here belongs to the i-th run unit added in CreateRunMetadata; GetCountsFile and
    /// WriteCountsFolder depend on that pairing.
    /// </summary>
    private List<CountsData> Counts { get; init; }

    // INgsRunFolder
    public string Root { get; init; }
    public IEnumerable<RunUnitMetadata> Metadata => (List<RunUnitMetadata>)_runMetadata;
    public string InstrumentId { get; init; }
    public InstrumentType? InstrumentType { get; init; }

    public DateTime PreProcessingDate { get; init; }

    public RunIdentifier? RunIdentifier { get; init; }

    public string ExperimentName { get; init; }
    public string FlowcellType { get; init; }
    public string FlowcellSide { get; init; }
    public string? IlluminaLibraryId => null;

    public InMemoryNgsRunFolder(List<DetectedRunUnit> detectedRunUnits, RunMetadataDto runMetadataDto,
        SequenceCorrection corrections, long totalReads)
    {
        var (runMetaDataV5, counts) = CreateRunMetadata(detectedRunUnits, runMetadataDto, corrections, totalReads);
        _runMetadata = runMetaDataV5;
        // Relative folder name; WriteCountsFolder joins it under the chosen output directory.
        Root = runMetadataDto.RunIdentifier.GetCountsFolder();
        InstrumentId = runMetadataDto.InstrumentId;
        InstrumentType = runMetadataDto.InstrumentType;
        PreProcessingDate = runMetaDataV5.PreProcessingTimestamp;
        RunIdentifier = runMetadataDto.RunIdentifier;
        ExperimentName = runMetadataDto.ExperimentName;
        // Neither flowcell field is known here, so both are set to "NA".
        FlowcellType = "NA";
        FlowcellSide = "NA";
        Counts = counts;
    }

    private static (RunMetadataV5Dto, List<CountsData>) CreateRunMetadata(List<DetectedRunUnit> detectedRunUnits,
        RunMetadataDto runMetadataDto, SequenceCorrection corrections, long totalReads)
    {
        RunMetadataV5Dto runMetaData = new()
        {
            Version = 5,
            Id = Guid.NewGuid(),
            RunIdentifier = runMetadataDto.RunIdentifier.Value,
            InstrumentId = runMetadataDto.InstrumentId,
            InstrumentType = runMetadataDto.InstrumentType,
            ExperimentName = runMetadataDto.ExperimentName,
            PreProcessingDataFormat = PreProcessingDataFormat.Fastq.ToString(),
            PreProcessingMethod = (int)corrections,
            Reads = totalReads
        };

        List<RunUnitMetadataV5Dto> runUnitMetaDatas = [];
        List<CountsData> counts = [];

        // Computed once, so every counts file name in the run shares the same UTC date.
        string assessedOn = DateTime.UtcNow.Date.ToString("yyyy-MM-dd");
        foreach (DetectedRunUnit runUnit in detectedRunUnits)
        {
            string indexPlate = runUnit.SequenceSet.IndexPlate.ToShortName();
            // A panel whose text is "Undefined" is recorded as "NA", and any spaces become
            // underscores so the name fits the file name pattern.
            string detectedAssayLibrary = runUnit.EstimatedPanel.ToString().Replace("Undefined", "NA").Replace(" ", "_");
            runUnitMetaDatas.Add(new RunUnitMetadataV5Dto
            {
                Id = Guid.NewGuid(),
                CountsFileName = $"counts_{assessedOn}_{runMetadataDto.RunIdentifier}_L1_P{indexPlate}_{detectedAssayLibrary}.csv",
                IndexPlateName = indexPlate,
                IndexListVersion = runUnit.SequenceSet.IndexListVersion.Value,
                DetectedAssayLibrary = detectedAssayLibrary,
                IncludedDueToExpansion = runUnit.NumDetectedControlAssays == 0,
                MatchedCounts = runUnit.TotalNumCounts
            });
            counts.Add(runUnit.CountsData);
        }

        runMetaData.RunUnits.AddRange(runUnitMetaDatas);

        return (runMetaData, counts);
    }

    public void WriteCountsFolder(ILogger logger, DirectoryInfo output)
    {
        var countsFolder = Path.Join(output.FullName, Root);
        // No error if the folder already exists.
        Directory.CreateDirectory(countsFolder);
        logger.LogInformation("Writing counts folder to {countsFolder}", countsFolder);
        // Zip pairs metadata and counts by position and stops at the shorter sequence, so the two
        // lists must stay aligned.
        foreach ((var runUnitMetadata, CountsData data) in Metadata.Zip(Counts))
        {
            logger.LogDebug("Writing counts file {CountsFileName}", runUnitMetadata.CountsFileName);

            using StreamWriter writer = new(File.Create(Path.Join(countsFolder, runUnitMetadata.CountsFileName)));
            writer.WriteLine("sample_index;forward_barcode;reverse_barcode;count");
            _ = runUnitMetadata.IndexPlate.GetIndexListVersion()!.Value;

            foreach (var row in data)
            {
                // The sample index is expanded against the unit's index plate before writing.
                writer.WriteLine(
                    $"{row.SampleIndex.GetCompleteSampleIndex(runUnitMetadata.IndexPlate)};{row.ForwardBarcode};{row.ReverseBarcode};{row.Count}");
            }
        }

        logger.LogDebug("Writing run metadata file {RunMetadata}", "run_metadata.json");

        var json = System.Text.Json.JsonSerializer.Serialize(_runMetadata, Serializer.DefaultOptions(true));
        using StreamWriter runMetaDataWriter = new(File.Create(Path.Join(countsFolder, "run_metadata.json")));
        runMetaDataWriter.WriteLine(json);
    }

    public bool CountsFileExists(RunUnitMetadata runUnitMetadata) =>
        Metadata.Any(r => r.Id == runUnitMetadata.Id);

    public CountsData GetCountsFile(RunUnitMetadata runUnitMetadata)
    {
        // First throws InvalidOperationException when no unit has this Id; call CountsFileExists
        // first if the unit may be absent.
        var index = Metadata.Select((r, i) => (r, i)).First(t => t.r.Id == runUnitMetadata.Id).i;
        return Counts[index];
    }
}
