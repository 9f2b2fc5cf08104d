namespace Lorlemex.NpxMap.Project.Legacy.Model;

/// <summary>
/// Metadata of one sequencing run of a legacy project, with the panels it holds.
/// </summary>
public class RunMetadata
{
    public string FlowcellId { get; set; } = "";
    public string ExperimentName { get; set; } = "";
    public string InstrumentType { get; set; } = "";
    public string InstrumentId { get; set; } = "";
    public DateTime PreProcessingRunTimestamp { get; set; }
    public string PreProcessingVersion { get; set; } = "";
    public string FlowcellType { get; set; } = "";
    public string FlowcellSide { get; set; } = "";
    public string SequencingRecipeName { get; set; } = "";
    public List<PanelMetadata> Panels { get; set; } = [];

    /// <summary>
    /// Older files leave out fields or write them as null; these get the empty values the
    /// converters expect.
    /// </summary>
    internal void MigrateValues()
    {
        FlowcellId ??= "";
        ExperimentName ??= "";
        InstrumentType ??= "";
        InstrumentId ??= "";
        PreProcessingVersion ??= "";
        FlowcellType ??= "";
        FlowcellSide ??= "";
        SequencingRecipeName ??= "";
        Panels ??= [];
        foreach (var panel in Panels)
        {
            panel.IndexPlate ??= "";
            panel.CountsFileName ??= "";
            panel.EstimatedPanelType ??= "";
        }
    }
}

/// <summary>
/// Metadata of one panel (library) in a legacy run; Id is the panel's id in
/// <see cref="ProjectData.Panels"/>.
/// </summary>
public class PanelMetadata
{
    public Guid Id { get; set; }
    public string IndexPlate { get; set; } = "";
    public int SampleIndexVersion { get; set; }
    public string CountsFileName { get; set; } = "";
    public int LibraryNumber { get; set; }
    public string EstimatedPanelType { get; set; } = "";
    public long MatchedCounts { get; set; }
    public long Reads { get; set; }
    public long ReadsPf { get; set; }
}
