using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;
using System.Text.Json.Serialization;

namespace Lorlemex.NpxMap.Project;

/// <summary>
/// One row of the run log: run unit metadata, the reviewer annotation and the quality-control
/// counts for a single block.
/// </summary>
public class RunUnitExport
{
    /// <summary>
    /// The name of the project
    /// </summary>
    public required ProjectName ProjectName { get; set; }
    /// <summary>
    /// Product
    /// </summary>
    public required ProductType Product { get; set; }
    /// <summary>
    /// Sample matrix.
    /// </summary>
    public required SampleMatrix? SampleMatrix { get; set; }
    /// <summary>
    /// NovaSeq experiment name.
    /// </summary>
    public string? ExperimentName { get; set; }
    /// <summary>
    /// NovaSeq instrument ID.
    /// </summary>
    public string? InstrumentId { get; set; }
    /// <summary>
    /// Instrument run number. This number will always be set to 0.
    /// </summary>
    public required int InstrumentRunNumber { get; set; }
    /// <summary>
    /// The name of the flow cell used for the run unit.
    /// </summary>
    public string? FlowcellId { get; set; }
    /// <summary>
    /// Flow cell type (SP, S1, S2, S3, S4)
    /// </summary>
    public string? FlowCellType { get; set; }
    /// <summary>
    /// Flow cell side (read end or 1 or 2)
    /// </summary>
    public string? FlowCellSide { get; set; }
    /// <summary>
    /// Sequencing date in the format yyyy-MM-dd
    /// </summary>
    public required string SequencingDate { get; set; }
    /// <summary>
    /// Name of the FASTQ file.
    /// </summary>
    public required string CountsFileName { get; set; }
    /// <summary>
    /// The number of libraries which were used for the run unit.
    /// </summary>
    public required string LibraryNumber { get; set; }
    /// <summary>
    /// The name of the index plate which was used for the run unit, e.g. i7-501 - i5-513.
    /// </summary>
    public IndexPlateName IndexPlate { get; set; }
    /// <summary>
    /// The version of sample indices used for the run unit.
    /// </summary>
    public required int SampleIndexVersion { get; set; }
    /// <summary>
    /// The estimated panel (e.g. Explore 3072).
    /// </summary>
    public required EstimatedPanel EstimatedPanel { get; set; }
    /// <summary>
    /// Number of reads matched any of the expected indices.
    /// </summary>
    public required long MatchedCounts { get; set; }
    /// <summary>
    /// Number of reads (not always available).
    /// </summary>
    public required long Reads { get; set; }
    /// <summary>
    /// Number of reads that pass filter (not always available).
    /// </summary>
    public required long ReadsPassedFilter { get; set; }
    /// <summary>
    /// Percent of reads matched to the phiX sample index (not always available).
    /// </summary>
    public required double PercentPhix { get; set; }
    /// <summary>
    /// The name of the panel.
    /// </summary>
    public required string Panel { get; set; }
    /// <summary>
    /// One-time use sample plate identifier.
    /// </summary>
    [JsonPropertyName("dataAnalysisRefID")]
    public required DarId DarId { get; set; }
    /// <summary>
    /// Barcoded name for the sample plate (this is the actual plate used for the sequencing run unit).
    /// </summary>
    public required PlateId PlateName { get; set; }
    /// <summary>
    /// Sample plate name(s) used to create this plate as barcoded name is barcoded duplicates of the original sample plate(s). This is needed in order to reverse lookup the sample codes.
    /// </summary>
    public SamplePlate? SamplePlate { get; set; }
    /// <summary>
    /// Identifier of the plate where samples originate from. This can be a 384 well plate, a deep well plate with 96 samples or a deep well plate with 24 samples.
    /// </summary>
    public SampleSourcePlate? SampleSourcePlate { get; set; }
    /// <summary>
    /// The number of customer samples on the plate.
    /// </summary>
    [JsonPropertyName("customerSamples")]
    public required int NumberOfCustomerSamples { get; set; }
    /// <summary>
    /// The reference value version that is used to perform the analysis.
    /// </summary>
    public required string ReferenceValueVersion { get; set; }
    /// <summary>
    /// Version of the quality control plugin or library.
    /// </summary>
    public required int QcVersion { get; set; }
    /// <summary>
    /// The software version used to process the data.
    /// </summary>
    public required string SoftwareVersion { get; set; }
    /// <summary>
    /// The software name used to process the data.
    /// </summary>
    public required string SoftwareName { get; set; }
    /// <summary>
    /// Whether the run unit is included or excluded.
    /// </summary>
    public required ManualAssessment ManualAssessment { get; set; }
    /// <summary>
    /// The primary cause for exclusion of the run unit.
    /// </summary>
    public required PrimaryCause PrimaryCause { get; set; }
    /// <summary>
    /// Whether the data supplied are included as provided or excluded in the normalized output.
    /// </summary>
    public required InclusionStatus InclusionStatus {get; set; }
    /// <summary>
    /// Step failed, if the inclusion or exclusion are for a specific step.
    /// </summary>
    public required StepFailed StepFailed { get; set; }
    /// <summary>
    /// The reason for inclusion which would be relevant when the assessment is included and there is a failed QC step, e.g., repeat-change.
    /// </summary>
    public required IncludeReason IncludeReason { get; set; }
    /// <summary>
    /// The optional comment which is a free form text with one value from dropdown(s), mandatory for the exclude option.
    /// </summary>
    public RunAnnotationComment? Comment { get; set; }
    /// <summary>
    /// Run unit TA/EC in which it is a repeat 
    /// </summary>
    public PlateId? RerunOf { get; set; }
    /// <summary>
    /// Whether the sample plate has to be repeated in a later run unit.
    /// </summary>
    public required bool RerunNeeded { get; set; }
    /// <summary>
    /// Block identifier as defined by the manufacturing
    /// </summary>
    public required string Block { get; init; }
    /// <summary>
    /// The total number of samples (not including plate controls).
    /// </summary>
    public required int TotalSamples { get; init; }
    /// <summary>
    /// The number of customer samples that failed.
    /// </summary>
    public required int FailedSamples { get; init; }
    /// <summary>
    /// The total number of plate controls (controls and controlps).
    /// </summary>
    [JsonPropertyName("totalPC")]
    public required int TotalPlateControlSamples { get; init; }
    /// <summary>
    /// The number of plate controls that failed.
    /// </summary>
    [JsonPropertyName("failedPC")]
    public required int FailedPlateControlSamples { get; init; }
    /// <summary>
    /// The total number of negative controls (Sample type NEGATIVE and controlneg).
    /// </summary>
    [JsonPropertyName("totalNC")]
    public required int TotalNegativeControlSamples { get; init; }
    /// <summary>
    /// The number of negative controls that failed.
    /// </summary>
    [JsonPropertyName("failedNC")]
    public required int FailedNegativeControlSamples { get; init; }
    /// <summary>
    /// The total number of sample controls (controlS).
    /// </summary>
    public required int TotalSampleControl { get; init; }
    /// <summary>
    /// The number of sample controls that failed.
    /// </summary>
    public required int FailedSampleControl { get; init; }
    /// <summary>
    /// The total number of assays analyzed (totally, for each block level and well).
    /// </summary>
    public required int TotalAssays { get; init; }

    /// <summary>
    /// Number of assays that received a warning, counted like TotalAssays for each block.
    /// </summary>
    public required int WarnedAssays { get; init; }

    /// <summary>
    /// Block level QC status.
    /// </summary>
    [JsonPropertyName("blockQC")]
    public required string BlockQC { get; init; }
    /// <summary>
    /// Block level QC status.
    /// </summary>
    public required BlockQCStatus BlockQCStatus { get; set; }
    /// <summary>
    /// All systematic effects observed for a plate/block.
    /// </summary>
    public required string SystematicEffects { get; init; }
    /// <summary>
    /// Block level systematic effects.
    /// </summary>
    public required QC.SystematicEffects BlockSystematicEffects { get; set; }
    /// <summary>
    /// Total number of datapoints selected for normalization.
    /// </summary>
    public required long TotalDatapoints { get; init; }
    /// <summary>
    /// Number of datapoints passed for normalization.
    /// </summary>
    public required long PassedDatapoints { get; init; }
}

/// <summary>
/// One export row is produced per block in the quality-control summary, so a run unit spanning two
/// blocks gives two rows sharing the same run-level fields.
/// </summary>
public static class RunUnitExtensions
{
    /// <summary>
    /// Lazily evaluated: the annotation lookup runs only once the result is enumerated, and the
    /// summary is walked again on every enumeration.
    /// </summary>
    public static IEnumerable<RunUnitExport> ToRunLogExport(this RunUnitData runUnitData, IExploreProject project)
    {
        // Fetched once and reused for every block row, so all rows of a run unit carry the same
        // manual assessment and rerun details.
        var runLogAnnotation = project.GetRunLogAnnotation(runUnitData.Info.Id);

        foreach (var summary in runUnitData.ToQualityControlSummary())
        {
            // Each row pairs run-level metadata and annotation values with per-block counts taken
            // from the summary.
            yield return new RunUnitExport
            {
                ProjectName = project.ProjectInformation.ProjectName,
                SampleMatrix = project.ProjectInformation.SampleMatrix,
                Product = project.ProductType,
                ExperimentName = runUnitData.Info.Metadata.ExperimentName,
                InstrumentId = runUnitData.Info.Metadata.InstrumentId,
                InstrumentRunNumber = 0,
                FlowcellId = runUnitData.Info.Metadata.RunIdentifier,
                FlowCellType = runUnitData.Info.Metadata.IlluminaMetadata?.FlowcellType,
                FlowCellSide = runUnitData.Info.Metadata.IlluminaMetadata?.FlowcellSide,
                SequencingDate = runUnitData.Info.Metadata.PreProcessingRunTimestamp.ToString("yyyy-MM-dd") ?? "",
                CountsFileName = runUnitData.Info.Metadata.CountsFileName,
                LibraryNumber = runUnitData.Info.Metadata.LibraryNumber.ToString(),
                IndexPlate = runUnitData.Info.Metadata.IndexPlate.Name,
                SampleIndexVersion = runUnitData.Info.Metadata.IndexPlate.GetIndexListVersion().Value,
                EstimatedPanel = runUnitData.Info.Metadata.EstimatedPanel,
                MatchedCounts = runUnitData.Info.Metadata.MatchedCounts,
                Reads = runUnitData.Info.Metadata.Reads,
                ReadsPassedFilter = 0,
                PercentPhix = 0,
                Panel = summary.Panel,
                DarId = runUnitData.Info.DarId,
                PlateName = runUnitData.Info.PlateId,
                NumberOfCustomerSamples = runUnitData.Info.Samples.Count(sampleWell => sampleWell.SampleType.Equals(SampleType.Sample)),
                ReferenceValueVersion = runUnitData.Info.Version.ReferenceValues.ToString(),
                QcVersion = runUnitData.Info.Version.CalculationSpec,
                SoftwareVersion = runUnitData.Info.Version.SoftwareInformation.Version.ToString(),
                SoftwareName = runUnitData.Info.Version.SoftwareInformation.Name,
                InclusionStatus = runUnitData.Info.Included ? InclusionStatus.Include : InclusionStatus.Exclude,
                ManualAssessment = runLogAnnotation.ManualAssessment,
                PrimaryCause = runLogAnnotation.PrimaryCause,
                IncludeReason = runLogAnnotation.IncludeReason,
                StepFailed = runLogAnnotation.StepFailed,
                RerunOf = runLogAnnotation.RerunOf,
                RerunNeeded = runLogAnnotation.PerformRerun,
                Comment = runLogAnnotation.Comment,
                SamplePlate = runUnitData.Info.SamplePlate,
                SampleSourcePlate = runUnitData.Info.SampleSourcePlate,
                Block = summary.Block,
                TotalSamples = summary.TotalSamples,
                FailedSamples = summary.FailedSamples,
                TotalPlateControlSamples = summary.TotalPlateControlSamples,
                FailedPlateControlSamples = summary.FailedPlateControlSamples,
                TotalNegativeControlSamples = summary.TotalNegativeControlSamples,
                FailedNegativeControlSamples = summary.FailedNegativeControlSamples,
                TotalSampleControl = summary.TotalSampleControl,
                FailedSampleControl = summary.FailedSampleControl,
                TotalAssays = summary.TotalAssays,
                WarnedAssays = summary.WarnedAssays,
                BlockQC = summary.BlockQC,
                BlockQCStatus = summary.BlockQcStatus,
                SystematicEffects = string.Join(',', summary.SystematicEffects),
                BlockSystematicEffects = summary.BlockSystematicEffects,
                TotalDatapoints = summary.TotalDatapoints,
                PassedDatapoints = summary.PassedDatapoints
            };
        }
    }
}
