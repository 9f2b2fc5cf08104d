using System.Text.Json;
using System.Text.Json.Serialization;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Project.Legacy.Model;

/// <summary>
/// The content of a legacy project file (project.explore), a camel-cased JSON document. Fields
/// that older files wrote under other names land in UnmappedProperties until migrated.
/// </summary>
public class ProjectData
{
    public string ProjectName { get; set; } = "";
    public string SampleMatrix { get; set; } = "";
    public ProjectState ProjectState { get; set; }
    public AnalysisReport AnalysisReport { get; set; } = new();
    public Dictionary<Guid, PlateLayoutTemplate> PlateLayouts { get; set; } = [];
    public Dictionary<Guid, PanelPlateInfo> Panels { get; set; } = [];
    public List<RunMetadata> RunMetadata { get; set; } = [];
    public List<ProjectComment> Comments { get; set; } = [];
    public List<ProjectEvent> Events { get; set; } = [];

    [JsonExtensionData]
    public Dictionary<string, JsonElement>? UnmappedProperties { get; set; }
}
