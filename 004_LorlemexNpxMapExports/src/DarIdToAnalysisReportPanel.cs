using static Lorlemex.NpxMap.Exports.AnalysisReport;

namespace Lorlemex.NpxMap.Exports;

internal static class DarIdToAnalysisReportPanel
{
    internal static AnalysisReportPanel GetAnalysisReportPanel(this Lorlemex.NpxMap.Common.Panel panel) => panel switch
    {
        Lorlemex.NpxMap.Common.Panel.Unspecified => AnalysisReportPanel.Unspecified,
        Lorlemex.NpxMap.Common.Panel.Explore_Cardiometabolic => AnalysisReportPanel.Cardiometabolic,
        Lorlemex.NpxMap.Common.Panel.Explore_Cardiometabolic_II => AnalysisReportPanel.Cardiometabolic_II,
        Lorlemex.NpxMap.Common.Panel.Explore_Inflammation => AnalysisReportPanel.Inflammation,
        Lorlemex.NpxMap.Common.Panel.Explore_Inflammation_II => AnalysisReportPanel.Inflammation_II,
        Lorlemex.NpxMap.Common.Panel.Explore_Neurology => AnalysisReportPanel.Neurology,
        Lorlemex.NpxMap.Common.Panel.Explore_Neurology_II => AnalysisReportPanel.Neurology_II,
        Lorlemex.NpxMap.Common.Panel.Explore_Oncology => AnalysisReportPanel.Oncology,
        Lorlemex.NpxMap.Common.Panel.Explore_Oncology_II => AnalysisReportPanel.Oncology_II,
        Lorlemex.NpxMap.Common.Panel.Reveal => AnalysisReportPanel.Reveal,
        _ => AnalysisReportPanel.Explore_HT
    };
}
