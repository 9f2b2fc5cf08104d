/*
 * Holds the generated figures of an analysis report: sample count, normalization, DarIds,
 * per-panel QC summary, and excluded and bimodal assays.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

public class AnalysisReportData
{
    public int NumberOfSamples { get; set; }
    public NormalizationType NormalizationType { get; set; }
    public HashSet<DarId> DarIds { get; set; } = new();
    public Dictionary<AnalysisReport.AnalysisReportPanel, AnalysisReport.QcSummaryData> QcSummary { get; set; } = new();
    public HashSet<AnalysisReport.ExcludedAssay> ExcludedAssays { get; set; } = new();
    /// <summary>
    /// Holds assay name values, not AssayName objects.
    /// </summary>
    public HashSet<string> AssaysWithBimodalDistribution { get; set; } = new();
}
