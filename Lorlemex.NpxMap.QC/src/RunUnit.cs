using Lorlemex.NpxMap.Common;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace Lorlemex.NpxMap.QC;

/// <summary>
/// Represents a run unit with metadata, run settings, and sample information.
/// </summary>
public class RunUnit
{
    /// <summary>
    /// Gets the version of the run unit.
    /// </summary>
    [JsonIgnore]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public RunUnitVersion Version { get; init; }

    /// <summary>
    /// Gets or sets the ID of the run unit.
    /// </summary>
    [JsonPropertyOrder(1)]
    [JsonPropertyName("RunId")]
    public required RunUnitId Id { get; set; }

    /// <summary>
    /// Gets or sets the DAR ID of the run unit.
    /// </summary>
    [JsonPropertyOrder(2)]
    public DarId DarId { get; set; }

    /// <summary>
    /// Gets the panel type of the run unit.
    /// </summary>
    [JsonPropertyOrder(3)]
    public Panel Panel { get; init; }

    /// <summary>
    /// Gets or sets the plate ID of the run unit.
    /// </summary>
    [JsonPropertyOrder(4)]
    public PlateId PlateId { get; set; }

    /// <summary>
    /// Gets or sets the sample plate of the run unit.
    /// </summary>
    [JsonPropertyOrder(5)]
    public SamplePlate? SamplePlate { get; set; }

    /// <summary>
    /// Gets or sets the sample source plate of the run unit.
    /// </summary>
    [JsonPropertyOrder(6)]
    public SampleSourcePlate? SampleSourcePlate { get; set; }

    /// <summary>
    /// Gets or sets whether the run unit is included, i.e. not manually excluded by the user.
    /// </summary>
    [JsonPropertyOrder(7)]
    public bool Included { get; set; } = true;

    /// <summary>
    /// Gets or sets the metadata of the run unit.
    /// </summary>
    [JsonPropertyOrder(8)]
    public RunUnitMetadata? Metadata { get; set; }

    /// <summary>
    /// Gets or sets the list of samples in the run unit.
    /// </summary>
    [JsonPropertyOrder(9)]
    public required List<Well> Samples { get; set; }

    /// <summary>
    /// Gets the external plate ID of the run unit.
    /// </summary>
    [JsonIgnore]
    public string ExternalPlateId => SamplePlate?.Value ?? PlateId.Value;

    /// <summary>
    /// Gets all samples in the run unit.
    /// </summary>
    /// <returns>A list of all samples.</returns>
    public List<Well> GetAllSamples()
    {
        // Returns a new list, so adding or removing wells in the result does not change Samples;
        // the Well objects themselves are still shared.
        return [.. Samples];
    }

    /// <summary>
    /// Gets a filter for the specified allowed sample type.
    /// </summary>
    /// <param name="allowedSampleType">The allowed sample type.</param>
    /// <returns>A filter for the allowed sample type.</returns>
    public SampleFilter GetSampleFilter(SampleType allowedSampleType)
    {
        // Same as the overload taking several types, with a single allowed type.
        return new(Samples, [allowedSampleType]);
    }

    /// <summary>
    /// Gets a filter for the specified allowed sample types.
    /// </summary>
    /// <param name="allowedSampleTypes">The allowed sample types.</param>
    /// <returns>A filter for the allowed sample types.</returns>
    public SampleFilter GetSampleFilter(IEnumerable<SampleType> allowedSampleTypes)
    {
        // The filter is built over the live Samples list, not a copy, so flags line up with
        // Samples only while that list is left unchanged.
        List<Well> samples = Samples;
        List<SampleType> types = [];
        // Copies the allowed types into a list so that a lazy sequence is enumerated once, here,
        // and not later inside the filter.
        types.AddRange(allowedSampleTypes);
        SampleFilter filter = new(samples, types);
        return filter;
    }

    /// <summary>
    /// Gets the filtered samples based on the specified filter.
    /// </summary>
    /// <param name="filter">The filter to apply.</param>
    /// <returns>A collection of filtered samples.</returns>
    public IEnumerable<Well> GetFilteredSamples(SampleFilter filter)
    {
        // Pairs each well with the filter flag at the same index, so the filter must come from
        // this same Samples list in the same order. Zip stops at the shorter sequence: if Samples
        // has 96 wells and the filter holds 90 flags, the last 6 wells are never returned.
        return Samples
            .Zip(filter.Value, (sample, retain) => (sample, retain))
            .Where(tuple => tuple.retain)
            .Select(tuple => tuple.sample);
    }

    /// <summary>
    /// Checks if the calculation is up-to-date for the specified panel data archive.
    /// </summary>
    /// <param name="panelDataArchive">The panel data archive.</param>
    /// <returns><c>true</c> if the calculation is up-to-date for the panel data archive; otherwise, <c>false</c> if either the software QC is outdated or the panel data is outdated.</returns>
    public bool IsCalculationUpToDate(Version panelDataArchive)
        => Version.IsCalculationUpToDate(panelDataArchive);

    /// <summary>
    /// Checks if the software QC is outdated.
    /// </summary>
    /// <returns><c>true</c> if the software QC is outdated; otherwise, <c>false</c>.</returns>
    public bool IsSoftwareQcOutdated()
        => Version.IsSoftwareQcOutdated();

    /// <summary>
    /// Checks if the panel data is outdated for the specified panel data archive.
    /// </summary>
    /// <param name="panelDataArchive">The panel data archive.</param>
    /// <returns><c>true</c> if the panel data is outdated for the panel data archive; otherwise, <c>false</c>.</returns>
    public bool IsPanelDataOutdated(Version panelDataArchive)
        => Version.IsPanelDataOutdated(panelDataArchive);

    /// <summary>
    /// Updates the inclusion status of the run unit.
    /// </summary>
    /// <param name="included">The new inclusion status.</param>
    /// <returns>A new <see cref="RunUnit"/> with updated inclusion status.</returns>
    public RunUnit UpdateInclusionStatus(bool? included = null)
    {
        // Builds a new instance rather than changing this one. Samples, Metadata and the plate
        // objects are shared references, so adding a well to the clone's list also changes this
        // run unit's list.
        RunUnit clone = new()
        {
            Version = Version,
            Id = Id,
            DarId = DarId,
            Panel = Panel,
            PlateId = PlateId,
            SamplePlate = SamplePlate,
            SampleSourcePlate = SampleSourcePlate,
            Included = included ?? Included,
            Samples = Samples,
            Metadata = Metadata,
        };
        return clone;
    }

    /// <summary>
    /// Returns a string that represents the current run unit.
    /// </summary>
    /// <returns>A string that represents the current run unit.</returns>
    public override string ToString()
    {
        // Panel.Title() supplies the label and Panel the value, so the text reads as a label
        // followed by the panel itself.
        return $"RunUnit(Id: {Id}, Plate: {PlateId}, DataAnalysisReferenceId: {DarId}, {Panel.Title()}: {Panel})";
    }
}
