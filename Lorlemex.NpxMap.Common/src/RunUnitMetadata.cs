/*
 * Describes one run unit, a panel or library within a run, with its counts, index plate, software
 * and optional Illumina details. Matches tests a unit against a product, panel, plate name and
 * library number. The explicit operator reduces a unit to the smaller V5 transfer shape.
 */
using System.Text.Json.Serialization;

namespace Lorlemex.NpxMap.Common;

public class RunUnitMetadata
{
    /// <summary>
    /// Placeholder text, also the default EstimatedPanelType in PanelMetadataV1Dto.
    /// </summary>
    public const string NA = "NA";

    public required RunUnitId Id { get; set; }
    public string RunId { get; set; } = null!;
    public string InstrumentId { get; set; } = "";
    public string RunIdentifier { get; set; } = null!;

    public string ExperimentName { get; set; } = null!;
    public EstimatedPanel EstimatedPanel { get; set; } = new EstimatedPanel();
    public InstrumentType? InstrumentType { get; set; }
    public string CountsFileName { get; set; } = "";
    public int LibraryNumber { get; set; }
    public IndexPlate IndexPlate { get; set; }
    public bool IncludedDueToExpansion { get; set; }
    public PreProcessingSoftware PreProcessingSoftware { get; set; } = new PreProcessingSoftware();
    public string? PreProcessingDataFormat { get; set; }
    public int PreProcessingMethod { get; set; }
    public DateTime PreProcessingRunTimestamp { get; set; }
    public long MatchedCounts { get; set; }
    public long Reads { get; set; }
    /// <summary>
    /// Gives a fraction, not a percentage: 900 passed reads out of 1000 gives 0.9. It is null when
    /// IlluminaMetadata is missing or its pass-filter count is zero or less.
    /// </summary>
    public double? PercentReadsPassedFilter { get => IlluminaMetadata != null ? (IlluminaMetadata.ReadsPassedFilter > 0 ? (double)IlluminaMetadata.ReadsPassedFilter / Reads : null) : null; }
    public IlluminaMetadata IlluminaMetadata { get; set; } = null!;
    public Dictionary<string, string> Annotations { get; set; } = [];

    public bool Matches(ProductType productType, Panel? panel, IndexPlateName indexPlate, LibraryNumber libraryNumber)
    {
        // The panel check is skipped for Reveal, the single-panel product. A null panel compares as an
        // empty string, since a null Nullable's ToString returns "".
        if (productType != ProductType.Reveal && EstimatedPanel.Value != panel.ToString()) return false;

        // Only the plate name is compared, and the plate's index list version is not checked.
        if (IndexPlate.Name != indexPlate) return false;

        return LibraryNumber == libraryNumber.Value;
    }

    /// <summary>
    /// Keeps only the id, counts file, short plate name, list version, detected panel, expansion
    /// flag and matched counts, so reads, timestamps and annotations are dropped.
    /// </summary>
    public static explicit operator RunUnitMetadataV5Dto(RunUnitMetadata runUnitMetadata)
    {
        return new RunUnitMetadataV5Dto
        {
            Id = runUnitMetadata.Id.Value,
            CountsFileName = runUnitMetadata.CountsFileName,
            IndexPlateName = runUnitMetadata.IndexPlate.Name.ToShortName(),
            IndexListVersion = runUnitMetadata.IndexPlate.GetIndexListVersion().Value,
            DetectedAssayLibrary = runUnitMetadata.EstimatedPanel.Value,
            IncludedDueToExpansion = runUnitMetadata.IncludedDueToExpansion,
            MatchedCounts = runUnitMetadata.MatchedCounts
        };
    }
}
