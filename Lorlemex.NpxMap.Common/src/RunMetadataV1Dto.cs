/*
 * Describes one run from a V1 source, with run-wide flowcell, instrument and date fields and a
 * list of per-panel statistics. The explicit conversion turns that run into a flat list of run
 * units, one for each panel. Each unit copies the run-wide fields and takes its counts, library
 * number and index plate from its panel. The counts file name for each unit comes from the panel's
 * own number and sample range.
 */
using Json.Schema.Generation;


namespace Lorlemex.NpxMap.Common;

public class RunMetadataV1Dto
{
    public Guid Id { get; set; }
    public string InstrumentId { get; set; } = "";
    public string FlowcellId { get; set; } = "";
    public string FlowcellType { get; set; } = "";
    public string FlowcellSide { get; set; } = "";
    public string? CorrelationId { get; set; }
    public string AppVersion { get; set; } = "";
    public string? ExperimentName { get; set; }
    public string? InstrumentType { get; set; }
    public int InstrumentRunNumber { get; set; }
    public List<PanelMetadataV1Dto> Panels { get; set; } = [];
    public int PanelCount { get; set; }
    public int PlatePanelsPerReservoir { get; set; }
    public required string RunDate { get; set; }
    public required string RunStartTimestamp { get; set; }
    public required string RunEndTimestamp { get; set; }
    public required string AppRunDate { get; set; }
    /// <summary>
    /// Parsed from AppRunDate on every read and left out of generated JSON schemas. DateTime.Parse
    /// throws FormatException on text it cannot read, so a bad AppRunDate also makes the list
    /// conversion throw.
    /// </summary>
    [JsonExclude]
    public DateTime PreProcessingTimestamp => DateTime.Parse(AppRunDate);

    public string? LorlemexInteropStatsVersion { get; set; }

    /// <summary>
    /// Keeps the order of Panels, and an empty Panels list gives an empty result.
    /// </summary>
    public static explicit operator List<RunUnitMetadata>(RunMetadataV1Dto runMetadataV1)
    {
        var list = new List<RunUnitMetadata>();
        list.AddRange(runMetadataV1.Panels.Select(panelMetadata =>
        {
            var indexPlateName = panelMetadata.ReservoirEndSampleNumber.ParseEndSampleNumber();
            var indexVersion = new IndexListVersion(panelMetadata.SampleIndexVersion);
            // The plate name comes from the panel's end sample number and the list version from
            // its SampleIndexVersion.
            var indexPlate = new IndexPlate(name: indexPlateName, indexListVersion: indexVersion);

            return new RunUnitMetadata
            {
                Id = new RunUnitId(panelMetadata.Id),
                RunIdentifier = runMetadataV1.FlowcellId,
                ExperimentName = runMetadataV1.ExperimentName,
                InstrumentType = runMetadataV1.InstrumentType.Parse(),
                PreProcessingRunTimestamp = runMetadataV1.PreProcessingTimestamp,
                CountsFileName = panelMetadata.CountsFileName,
                LibraryNumber = panelMetadata.PanelNumber,
                IndexPlate = indexPlate,
                EstimatedPanel = new EstimatedPanel(panelMetadata.EstimatedPanelType),
                RunId = runMetadataV1.Id.ToString(),
                InstrumentId = runMetadataV1.InstrumentId,
                PreProcessingSoftware = new PreProcessingSoftware(runMetadataV1.AppVersion),
                MatchedCounts = panelMetadata.MatchedCounts,
                Reads = panelMetadata.Reads,
                IlluminaMetadata = new IlluminaMetadata
                {                    
                    FlowcellType = runMetadataV1.FlowcellType,
                    FlowcellSide = runMetadataV1.FlowcellSide,
                    SequencingRecipeName = "NA",
                    ReadsPassedFilter = panelMetadata.ReadsPf
                }
            };
        }));
        return list;
    }
}

/// <summary>
/// One panel's counts and quality figures within a V1 run, turned into one run unit by the
/// conversion above.
/// </summary>
public class PanelMetadataV1Dto
{
    public Guid Id { get; set; }
    public string EstimatedPanelType { get; set; } = RunUnitMetadata.NA;
    public int PanelNumber { get; set; }
    public int ReservoirStartSampleNumber { get; set; }
    public int ReservoirEndSampleNumber { get; set; }
    public int SampleIndexVersion { get; set; }
    public double ClusterDensity { get; set; }
    public double ClusterDensityPf { get; set; }
    public long MatchedCounts { get; set; }
    public long Reads { get; set; }
    public long ReadsPf { get; set; }
    public double PercentReadsPf { get; set; }
    public double PercentPhix { get; set; }
    public double StddevPercentReadsPf { get; set; }
    public double StddevPercentOccupancy { get; set; }

    /// <summary>
    /// The numbers are zero-padded to at least three digits, so panel 2 with samples 1 to 96 gives
    /// "matched_counts_2_sample_001_096.csv".
    /// </summary>
    internal string CountsFileName =>
        $"matched_counts_{PanelNumber}_sample_{ReservoirStartSampleNumber:D3}_{ReservoirEndSampleNumber:D3}.csv";
}
