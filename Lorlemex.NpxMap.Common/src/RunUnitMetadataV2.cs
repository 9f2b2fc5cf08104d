/*
 * Settable per-run-unit metadata that keeps the index plate as a plain string;
 * EstimatedAssayLibrary defaults to "NA" when not assigned.
 */
namespace Lorlemex.NpxMap.Common;

public class RunUnitMetadataV2
{
    public Guid Id { get; set; }
    public required string CountsFileName { get; set; }
    public int LibraryNumber { get; set; }
    public required string IndexPlate { get; set; }
    public int SampleIndexVersion { get; set; }
    public long MatchedCounts { get; set; }
    public string EstimatedAssayLibrary { get; set; } = "NA";
}
