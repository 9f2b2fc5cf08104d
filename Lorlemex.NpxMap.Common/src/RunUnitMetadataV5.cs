/*
 * Per-run-unit entry read by RunMetadataV5's conversion, where the index plate name and list
 * version are parsed into an IndexPlate.
 */
namespace Lorlemex.NpxMap.Common;

public class RunUnitMetadataV5
{
    public required Guid Id { get; set; }
    public required string CountsFileName { get; set; }
    public required string IndexPlateName { get; set; }
    public required int IndexListVersion { get; set; }
    public required bool IncludedDueToExpansion { get; set; }
    public required long MatchedCounts { get; set; }
    public required string DetectedAssayLibrary { get; set; } = "NA";
}
