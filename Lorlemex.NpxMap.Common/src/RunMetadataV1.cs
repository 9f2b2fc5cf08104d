/*
 * Holds run-level metadata with a list of PanelMetadataV1 entries, and an explicit cast turns it
 * into a List<RunUnitMetadata> with one entry per panel. Each entry combines that panel's counts,
 * identifiers and index plate with run-level flowcell, experiment, instrument and software values,
 * which are repeated in every entry. The index plate is rebuilt from the panel's end sample number
 * and sample index version.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Common;

public class RunMetadataV1
{
    public Guid Id { get; set; }
    /// <summary>
    /// CorrelationId, ExperimentName, InstrumentType and LorlemexInteropStatsVersion have no
    /// initializer and stay null unless set, unlike the empty-string defaults of the other string
    /// properties.
    /// </summary>
    public string CorrelationId { get; set; }
    public string InstrumentId { get; set; } = "";
    public string FlowcellId { get; set; } = "";
    public string FlowcellType { get; set; } = "";
    public string FlowcellSide { get; set; } = "";
    public string AppVersion { get; set; } = "";
    public string ExperimentName { get; set; }
    public string InstrumentType { get; set; }
    public int InstrumentRunNumber { get; set; }
    public int PanelCount { get; set; }
    public int PlatePanelsPerReservoir { get; set; }
    public DateTime RunDate { get; set; }
    public DateTimeOffset RunStartTimestamp { get; set; }
    public DateTimeOffset RunEndTimestamp { get; set; }
    public DateTime AppRunDate { get; set; }
    public string LorlemexInteropStatsVersion { get; set; }
    public List<PanelMetadataV1> Panels { get; set; } = new();

    /// <summary>
    /// Callers must write the cast; ToList runs the projection immediately, so an exception while
    /// building any entry surfaces at the cast, and an empty Panels list gives an empty result.
    /// </summary>
    public static explicit operator List<RunUnitMetadata>(RunMetadataV1 runMetadataV1)
    {
        return runMetadataV1
            .Panels.Select(panelMetadata =>
            {
                // The plate name comes from the end sample number alone; the start sample number
                // only feeds CountsFileName.
                var indexPlateName = IndexPlateNameExtensions.ParseEndSampleNumber(
                    panelMetadata.ReservoirEndSampleNumber
                );
                var indexListVersion = new IndexListVersion(panelMetadata.SampleIndexVersion);
                var indexPlate = new IndexPlate(indexPlateName, indexListVersion);

                // Date drops the time of day from AppRunDate, so 14:30 becomes 00:00 of the same
                // day; SequencingRecipeName is fixed to "NA".
                var runUnitMetadata = new RunUnitMetadata
                {
                    Id = new RunUnitId(panelMetadata.Id),
                    RunIdentifier = runMetadataV1.FlowcellId,
                    ExperimentName = runMetadataV1.ExperimentName,
                    InstrumentType = InstrumentTypeExtensions.Parse(runMetadataV1.InstrumentType),
                    PreProcessingRunTimestamp = runMetadataV1.AppRunDate.Date,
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
                        ReadsPassedFilter = panelMetadata.ReadsPf,
                    },
                };
                return runUnitMetadata;
            })
            .ToList();
    }
}
