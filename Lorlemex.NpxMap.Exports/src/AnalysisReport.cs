/*
 * Holds the data that an analysis report is built from: project details, plus analysis results
 * such as sample counts, DarIds, the normalization type, per-panel QC summaries, excluded assays
 * and assays with bimodal distribution. The constructor and both property setters are internal, so
 * only this assembly can create or replace a report's parts. Nested types group the fields, and
 * the panel enum's Description attributes hold the panel name shown in a report.
 */
using System.Text.Json.Nodes;
using System.Text.Json;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

public class AnalysisReport
{
    public enum AnalysisReportPanel
    {
        [System.ComponentModel.Description("Unspecified")]
        Unspecified,
        [System.ComponentModel.Description("Explore HT")]
        Explore_HT,
        [System.ComponentModel.Description("Explore 384 Cardiometabolic")]
        Cardiometabolic,
        [System.ComponentModel.Description("Explore 384 Cardiometabolic II")]
        Cardiometabolic_II,
        [System.ComponentModel.Description("Explore 384 Inflammation")]
        Inflammation,
        [System.ComponentModel.Description("Explore 384 Inflammation II")]
        Inflammation_II,
        [System.ComponentModel.Description("Explore 384 Neurology")]
        Neurology,
        [System.ComponentModel.Description("Explore 384 Neurology II")]
        Neurology_II,
        [System.ComponentModel.Description("Explore 384 Oncology")]
        Oncology,
        [System.ComponentModel.Description("Explore 384 Oncology II")]
        Oncology_II,
        [System.ComponentModel.Description("Reveal")]
        Reveal
    }

    public class ProjectData
    {
        public ProjectName ProjectName { get; set; }
        public SampleMatrix? SampleMatrix { get; set; }

        /// <summary>
        /// When a caller does not set a product type, it defaults to Explore3072.
        /// </summary>
        public ProductType ProductType { get; set; } = ProductType.Explore3072;
        public Name? CustomerName { get; set; }
        public Email? CustomerEmail { get; set; }
        public Name? BusinessDevelopmentManagerName { get; set; }
        public Email? BusinessDevelopmentManagerEmail { get; set; }
        public AnalysisLabName? AnalysisLabName { get; set; }
        public Email? AnalysisLabEmail { get; set; }
        public ReportComment? ReportComment { get; set; }
    }

    public class QcSummaryData
    {
        /// <summary>
        /// All four counts are init-only, so a summary cannot change after it is created; one
        /// summary is stored for each report panel in QcSummary.
        /// </summary>
        public int NumberOfSamples { get; init; }
        public int NumberOfPassedSamples { get; init; }
        public int NumberOfDatapoints { get; init; }
        public int NumberOfPassedDatapoints { get; init; }
    }

    public class ExcludedAssay
    {
        public AnalysisReportPanel Panel { get; init; }
        public Block Block { get; init; }
        public UniprotId UniprotId { get; init; }
        public AssayName AssayName { get; init; }
        public LorlemexId LorlemexId { get; init; }
    }

    public class AnalysisData
    {
        public int NumberOfSamples { get; set; }
        public HashSet<DarId> DarIds { get; set; } = new HashSet<DarId>();
        public NormalizationType NormalizationType { get; set; }

        public Dictionary<AnalysisReportPanel, QcSummaryData>  QcSummary { get; set; } = new Dictionary<AnalysisReportPanel, QcSummaryData>();
        /// <summary>
        /// ExcludedAssay overrides neither Equals nor GetHashCode, so this set compares entries by
        /// reference and keeps two instances even when all their fields are equal.
        /// </summary>
        public HashSet<ExcludedAssay> ExcludedAssays { get; init; } = new HashSet<ExcludedAssay>();
        /// <summary>
        /// These are plain strings compared by default string equality, so adding the same assay
        /// name twice keeps a single entry.
        /// </summary>
        public HashSet<string> AssaysWithBimodalDistribution { get; set; } = new HashSet<string>();
    }

    public ProjectData ProjectInformation { get; internal set; } = new ProjectData();
    /// <summary>
    /// Starts as null, but the only constructor always assigns it, so it is null only if a caller
    /// passes null in.
    /// </summary>
    public AnalysisData? AnalysisInformation { get; internal set; } = null;

    internal AnalysisReport(ProjectData projectData, AnalysisData analysisData)
    {
        ProjectInformation = projectData;
        AnalysisInformation = analysisData;
    }
}
