namespace Lorlemex.NpxMap.Project;

/// <summary>
/// Contains information about a sequencing data analysis project
/// </summary>
public class RunLogExport
{
    /// <summary>
    /// Format version of the export; it is get-only, so every export written carries 2.
    /// </summary>
    public int Version { get; } = 2;
    public required Guid ProjectId { get; set; }
    public required List<RunUnitExport> RunUnits { get; set; }
}
