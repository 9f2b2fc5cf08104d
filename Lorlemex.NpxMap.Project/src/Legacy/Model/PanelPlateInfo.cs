namespace Lorlemex.NpxMap.Project.Legacy.Model;

/// <summary>
/// A panel run on a plate in a legacy project; it becomes a run unit on migration.
/// </summary>
public class PanelPlateInfo
{
    public Guid PanelId { get; set; }
    public string PanelType { get; set; } = "";
    public string LotNr { get; set; } = "";
    public string PlateName { get; set; } = "";
    public bool Included { get; set; }
    public List<WellInfo> Samples { get; set; } = [];
}
