/*
 * Settable per-panel metadata read by RunMetadataV1's conversion, which copies its fields into
 * RunUnitMetadata and takes CountsFileName from here.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Common;

public class PanelMetadataV1
{
    public Guid Id { get; set; }
    public int PanelNumber { get; set; }
    public int ReservoirStartSampleNumber { get; set; }
    public int ReservoirEndSampleNumber { get; set; }
    public int SampleIndexVersion { get; set; }
    public double ClusterDensity { get; set; }
    public double ClusterDensityPf { get; set; }
    public long MatchedCounts { get; set; }
    public long Reads { get; set; }
    public long ReadsPf { get; set; }
    public double PercentReadsPf { get; set; }
    public double PercentPhix { get; set; }
    public double StddevPercentReadsPf { get; set; }
    public double StddevPercentOccupancy { get; set; }
    public string EstimatedPanelType { get; set; } = "NA";

    /// <summary>
    /// D3 pads each sample number to three digits, so panel 2 with samples 1 to 96 gives
    /// matched_counts_2_sample_001_096.csv; numbers above 999 keep all their digits.
    /// </summary>
    internal string CountsFileName =>
        $"matched_counts_{PanelNumber}_sample_{ReservoirStartSampleNumber:D3}_{ReservoirEndSampleNumber:D3}.csv";
}
