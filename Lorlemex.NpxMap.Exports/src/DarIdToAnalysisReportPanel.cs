/*
 * Maps the common Panel enum onto the report's panel enum. Undefined becomes Unspecified, and each
 * Explore 384 panel and Reveal maps to the member with the same name. Every other value, including
 * the Block_1 to Block_8 panels, becomes Explore_HT.
 */
using static Lorlemex.NpxMap.Exports.AnalysisReport;

namespace Lorlemex.NpxMap.Exports;

internal static class DarIdToAnalysisReportPanel
{
    /// <summary>
    /// The discard arm makes the switch total, so any Panel member without its own arm is reported
    /// as Explore_HT rather than throwing.
    /// </summary>
    internal static AnalysisReportPanel GetAnalysisReportPanel(this Lorlemex.NpxMap.Common.Panel panel) => panel switch
    {
        Lorlemex.NpxMap.Common.Panel.Undefined => AnalysisReportPanel.Unspecified,
        Lorlemex.NpxMap.Common.Panel.Cardiometabolic => AnalysisReportPanel.Cardiometabolic,
        Lorlemex.NpxMap.Common.Panel.Cardiometabolic_II => AnalysisReportPanel.Cardiometabolic_II,
        Lorlemex.NpxMap.Common.Panel.Inflammation => AnalysisReportPanel.Inflammation,
        Lorlemex.NpxMap.Common.Panel.Inflammation_II => AnalysisReportPanel.Inflammation_II,
        Lorlemex.NpxMap.Common.Panel.Neurology => AnalysisReportPanel.Neurology,
        Lorlemex.NpxMap.Common.Panel.Neurology_II => AnalysisReportPanel.Neurology_II,
        Lorlemex.NpxMap.Common.Panel.Oncology => AnalysisReportPanel.Oncology,
        Lorlemex.NpxMap.Common.Panel.Oncology_II => AnalysisReportPanel.Oncology_II,
        Lorlemex.NpxMap.Common.Panel.Reveal => AnalysisReportPanel.Reveal,
        _ => AnalysisReportPanel.Explore_HT
    };
}
