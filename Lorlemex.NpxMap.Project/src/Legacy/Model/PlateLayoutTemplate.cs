namespace Lorlemex.NpxMap.Project.Legacy.Model;

/// <summary>
/// A plate layout of a legacy project, keyed by its id in <see cref="ProjectData.PlateLayouts"/>.
/// </summary>
public class PlateLayoutTemplate
{
    public string PlateName { get; set; } = "";
    public List<WellInfo> Wells { get; set; } = [];
}

/// <summary>
/// A well of a legacy plate layout or panel; WellId is the well's name, e.g. "A1".
/// </summary>
public class WellInfo
{
    public string WellId { get; set; } = "";
    public string SampleName { get; set; } = "";
    public string SampleType { get; set; } = "";
}
