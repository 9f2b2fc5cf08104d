/*
 * Builds an analysis report for a project from the run units marked as included. Build first walks
 * every run unit and fills per-DarId tables of sample IDs, per-sample pass flags and datapoint
 * counts, plus a set of bimodal assays, then computes project statistics over the same run units.
 * GenerateAnalysisData then reads those tables to make a QC summary, picking a per-panel or a
 * merged Explore HT builder by product type, and a list of excluded assays. It clears the
 * per-DarId tables afterwards, so they must be filled again before another GenerateAnalysisData
 * call.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Exports;

public class AnalysisReportBuilder
{
    private readonly PanelService _panelService;
    private readonly ProjectInformationDto _projectData;
    private readonly NormalizationType _normalization;
    private readonly ProductType _productType;
    private readonly List<RunUnitData> _runUnits;
    
    /// <summary>
    /// Spans all DarIds, so a sample run under two DarIds counts once; GenerateAnalysisData does
    /// not clear it.
    /// </summary>
    internal readonly HashSet<SampleId> UniqueSamples = [];
    /// <summary>
    /// A DarId gets a key only when one of its run units has at least one filtered sample, and
    /// these keys decide which DarIds the QC summary and excluded assays cover.
    /// </summary>
    internal Dictionary<DarId, HashSet<SampleId>> SamplesIdsPerDarId { get; set; } = new();
    /// <summary>
    /// A flag stays true only if the sample passed in every block of every run unit sharing that
    /// DarId.
    /// </summary>
    internal Dictionary<DarId, Dictionary<SampleId, bool>> SampleIdsWithPassStatusPerDarId { get; set; } = new();
    internal Dictionary<DarId, int> TotalNumberOfDatapoints { get; set; } = new();
    internal Dictionary<DarId, int> NumberOfDatapointsWithoutWarnings { get; set; } = new();
    private HashSet<AssayName> AssaysWithBimodalDistribution { get; set; } = new();
    internal ProjectStatistics ProjectStatistics { get; set; } = new();

    public AnalysisReportBuilder(PanelService panelService, ProjectInformationDto projectInformation,
        ProductType productType, NormalizationType normalizationType, IEnumerable<RunUnitData> runUnits)
    {
        _panelService = panelService;
        _projectData = projectInformation;
        _productType = productType;
        _normalization = normalizationType;
        // Excluded run units are dropped here, so no later count or statistic sees them.
        _runUnits = runUnits.Where(runUnit => runUnit.Info.Included).ToList();
    }

    internal void ProcessRunUnit(RunUnitData runUnit)
    {
        CountNumSamples(runUnit);
        CountNumSamplesWithoutWarning(runUnit);
        CountNumDataPoints(runUnit);
    }

    public AnalysisReport Build()
    {
        // The per-DarId tables must be filled before GenerateAnalysisData reads them.
        ProcessRunUnits();
        ProjectStatistics = new StatisticsCalculation(_panelService).CalculateProjectStatistics(_runUnits);

        AnalysisReportData analysisReportData = GenerateAnalysisData();

        AnalysisReport.ProjectData reportProjectData = new()
        {
            ProductType = _productType,
            ProjectName = _projectData.ProjectName,
            SampleMatrix = _projectData.SampleMatrix,
            CustomerName = _projectData.CustomerName,
            CustomerEmail = _projectData.CustomerEmail,
            BusinessDevelopmentManagerName = _projectData.BusinessDevelopmentManagerName,
            BusinessDevelopmentManagerEmail = _projectData.BusinessDevelopmentManagerEmail,
            AnalysisLabName = _projectData.AnalysisLabName,
            AnalysisLabEmail = _projectData.AnalysisLabEmail,
            ReportComment = _projectData.ReportComment
        };

        AnalysisReport.AnalysisData reportAnalysisData = new()
        {
            NumberOfSamples = analysisReportData.NumberOfSamples,
            NormalizationType = analysisReportData.NormalizationType,
            DarIds = analysisReportData.DarIds,
            QcSummary = analysisReportData.QcSummary,
            ExcludedAssays = analysisReportData.ExcludedAssays,
            AssaysWithBimodalDistribution = analysisReportData.AssaysWithBimodalDistribution
        };
        
        return new AnalysisReport(reportProjectData, reportAnalysisData);
    }

    internal void ProcessRunUnits()
    {
        HashSet<DarId> darIds = new();
        foreach (RunUnitData runUnit in _runUnits)
        {
            ProcessRunUnit(runUnit);
            darIds.Add(runUnit.Info.DarId);
        }

        // Unlike the sample tables, this takes every included DarId, even one whose run units had
        // no filtered samples.
        AccumulateAssaysWithBimodalDistribution(darIds);
    }
    
    internal AnalysisReportData GenerateAnalysisData()
    {
        AnalysisReportData analysisReportData = new()
        {
            NumberOfSamples = UniqueSamples.Count,
            NormalizationType = _normalization,
            DarIds = new HashSet<DarId>(SamplesIdsPerDarId.Keys),
            QcSummary = QcSummaryBuilderFactory.CreateInstance(this, _panelService).Build(),
            ExcludedAssays = GenerateExcludedAssays().ToHashSet()
        };

        // Only the name values are kept, matching the string set in AnalysisReportData.
        analysisReportData.AssaysWithBimodalDistribution = AssaysWithBimodalDistribution
            .Select(assay => assay.Value).ToHashSet();
        
        // The excluded-assay query reads SamplesIdsPerDarId lazily, so it has to be materialized
        // by ToHashSet above before this clear runs.
        SamplesIdsPerDarId.Clear();
        SampleIdsWithPassStatusPerDarId.Clear();
        TotalNumberOfDatapoints.Clear();
        NumberOfDatapointsWithoutWarnings.Clear();
        AssaysWithBimodalDistribution.Clear();
        return analysisReportData;
    }
    
    private static class QcSummaryBuilderFactory
    {
        internal static AbstractQcSummaryBuilder CreateInstance(AnalysisReportBuilder analysisReportBuilder,
            PanelService panelService)
        {
            AbstractQcSummaryBuilder instance;
            // Any product type other than ExploreHT gets the per-panel builder.
            if (analysisReportBuilder._productType == ProductType.ExploreHT)
            {
                instance = new QcSummaryBuilderExploreHT(analysisReportBuilder);
            }
            else
            {
                instance = new QcSummaryBuilderExplore3072(analysisReportBuilder, panelService);
            }

            return instance;
        }
    }

    internal abstract class AbstractQcSummaryBuilder
    {
        protected readonly AnalysisReportBuilder _analysisReportBuilder;

        protected AbstractQcSummaryBuilder(AnalysisReportBuilder analysisReportBuilder)
        {
            _analysisReportBuilder = analysisReportBuilder;
        }

        internal abstract Dictionary<AnalysisReport.AnalysisReportPanel, AnalysisReport.QcSummaryData> Build();
    }

    internal class QcSummaryBuilderExplore3072 : AbstractQcSummaryBuilder
    {
        public QcSummaryBuilderExplore3072(AnalysisReportBuilder analysisReportBuilder,
            PanelService panelService) : base(analysisReportBuilder)
        {
            _panelService = panelService;
        }
        
        private PanelService _panelService;

        internal override Dictionary<AnalysisReport.AnalysisReportPanel, AnalysisReport.QcSummaryData> Build()
        {
            Dictionary<AnalysisReport.AnalysisReportPanel, AnalysisReport.QcSummaryData> qcSummary = new();
            foreach (DarId darId in _analysisReportBuilder.SamplesIdsPerDarId.Keys)
            {
                // Gives one entry per DarId, keyed by the panel of its lot; Dictionary.Add throws
                // if two DarIds map to the same panel.
                qcSummary.Add(DarIdToAnalysisReportPanel.GetAnalysisReportPanel(_panelService.Lot(darId).Panel),
                    new AnalysisReport.QcSummaryData
                    {
                        NumberOfSamples = _analysisReportBuilder.SamplesIdsPerDarId[darId].Count,
                        NumberOfPassedSamples = _analysisReportBuilder.SampleIdsWithPassStatusPerDarId[darId].Count(record => record.Value),
                        NumberOfDatapoints = _analysisReportBuilder.TotalNumberOfDatapoints[darId],
                        NumberOfPassedDatapoints = _analysisReportBuilder.NumberOfDatapointsWithoutWarnings[darId]
                    });
            }

            return qcSummary;
        }
    }
    
    internal class QcSummaryBuilderExploreHT : AbstractQcSummaryBuilder
    {
        public QcSummaryBuilderExploreHT(AnalysisReportBuilder analysisReportBuilder) : base(analysisReportBuilder)
        {
        }

        internal override Dictionary<AnalysisReport.AnalysisReportPanel, AnalysisReport.QcSummaryData> Build()
        {
            Dictionary<AnalysisReport.AnalysisReportPanel, AnalysisReport.QcSummaryData> qcSummary = new();
            HashSet<SampleId> uniqueSamples = new();
            Dictionary<SampleId, bool> sampleIdsWithPassStatus = new();
            int numberOfDataPoints = 0;
            int numberOfDataPointsWithoutWarnings = 0;
            // Merges all DarIds into one Explore HT entry: samples are unioned, datapoints summed,
            // and pass flags combined with AND.
            foreach(DarId darId in _analysisReportBuilder.SamplesIdsPerDarId.Keys)
            {
                uniqueSamples.UnionWith(_analysisReportBuilder.SamplesIdsPerDarId[darId]);
                numberOfDataPoints += _analysisReportBuilder.TotalNumberOfDatapoints[darId];
                numberOfDataPointsWithoutWarnings += _analysisReportBuilder.NumberOfDatapointsWithoutWarnings[darId];
                foreach (KeyValuePair<SampleId, bool> record in _analysisReportBuilder.SampleIdsWithPassStatusPerDarId[darId])
                {
                    // For example, a sample that passed under DarId A but failed under B ends up
                    // false and is counted once as not passed.
                    if (!sampleIdsWithPassStatus.TryAdd(record.Key, record.Value))
                    {
                        sampleIdsWithPassStatus[record.Key] &= record.Value;
                    }
                }
             }
            
            qcSummary.Add(AnalysisReport.AnalysisReportPanel.Explore_HT, new AnalysisReport.QcSummaryData
            {
                NumberOfSamples = uniqueSamples.Count,
                NumberOfPassedSamples = sampleIdsWithPassStatus.Count(record => record.Value),
                NumberOfDatapoints = numberOfDataPoints,
                NumberOfPassedDatapoints = numberOfDataPointsWithoutWarnings
            });

            return qcSummary;
        }
    }

    internal IEnumerable<AnalysisReport.ExcludedAssay> GenerateExcludedAssays()
    {
        // Walks every block of each sampled DarId's lot, takes all non-control assays in the
        // product, and keeps those whose category is Excluded.
        return SamplesIdsPerDarId.Keys.Select(x => _panelService.Lot(x))
            .SelectMany(lot => lot.DistinctBlocks()
                .SelectMany(block =>
                    lot.NonControlAssays(block, AssaySelection.AllInProduct)
                        .Select(assay => new
                        {
                            Lot = lot,
                            Assay = assay
                        })))
            .Where(tuple => tuple.Assay.AssayCategory == AssayCategory.Excluded)
            .Select(tuple => new AnalysisReport.ExcludedAssay
            {
                AssayName = tuple.Assay.AssayName,
                Panel = DarIdToAnalysisReportPanel.GetAnalysisReportPanel(tuple.Lot.Panel),
                Block = tuple.Assay.Block,
                UniprotId = tuple.Assay.UniprotId,
                LorlemexId = tuple.Assay.LorlemexId
            });
    }

    internal void CountNumDataPoints(RunUnitData runUnit)
    {
        DarId darId = runUnit.Info.DarId;
        // Ensures both counters exist for the DarId even when it has no blocks or samples.
        TotalNumberOfDatapoints.TryAdd(darId, 0);
        NumberOfDatapointsWithoutWarnings.TryAdd(darId, 0);
        SampleFilter sampleFilter = runUnit.GetSampleFilter(SampleType.Sample);
        foreach (BlockData block in runUnit.Blocks)
        {
            List<SampleBlockQcStatus> qcStatuses = block.GetFilteredSampleBlockQcStatus(sampleFilter);
            int numberOfSamplesWithoutWarning = qcStatuses.Count(w => w == SampleBlockQcStatus.PASS);
            // Every filtered sample times every non-control assay counts, e.g. 10 samples and 92
            // assays add 920.
            TotalNumberOfDatapoints[darId] += qcStatuses.Count * block.GetNonControlAssays().Count();
            // A failed block adds no passed datapoints; otherwise, with 8 samples at PASS and 90
            // assays passing QC, it adds 720.
            if (!block.IsFailed)
            {
                NumberOfDatapointsWithoutWarnings[darId] +=
                    numberOfSamplesWithoutWarning * block.GetNonControlAssaysPassedQc().Count();
            }
        }
    }

    internal void CountNumSamples(RunUnitData runUnit)
    {
        SampleFilter sampleFilter = runUnit.GetSampleFilter(SampleType.Sample);
        IEnumerable<Well> samples = runUnit.GetFilteredSamples(sampleFilter);
        DarId darId = runUnit.Info.DarId;
        foreach (Well sample in samples)
        {
            // The key is created only inside the loop, so a run unit with no filtered samples
            // leaves its DarId absent.
            if (!SamplesIdsPerDarId.ContainsKey(darId))
            {
                SamplesIdsPerDarId[darId] = new HashSet<SampleId>();
            }

            SamplesIdsPerDarId[darId].Add(sample.SampleId);
            UniqueSamples.Add(sample.SampleId);
        }
    }

    internal void CountNumSamplesWithoutWarning(RunUnitData runUnit)
    {
        DarId darId = runUnit.Info.DarId;
        foreach (BlockData block in runUnit.Blocks)
        {
            // Samples and statuses come from the same Sample-type filter, so both lists cover the
            // same wells.
            SampleFilter sampleFilterWithSample = runUnit.GetSampleFilter(SampleType.Sample);
            IEnumerable<Well> samples = runUnit.GetFilteredSamples(sampleFilterWithSample);
            List<SampleBlockQcStatus> qcStatuses = block.GetFilteredSampleBlockQcStatus(sampleFilterWithSample);
            // Pairing is by position, so it relies on both calls returning samples in the same
            // order; Zip stops at the shorter list.
            IEnumerable<(Well sample, SampleBlockQcStatus qcStatus)> results = samples.Zip(qcStatuses, (sample, qcStatus) => (sample, qcStatus));
            SampleIdsWithPassStatusPerDarId.TryAdd(darId, new Dictionary<SampleId, bool>());
            foreach ((Well sample, SampleBlockQcStatus qcStatus) in results)
            {
                // A sample passes a block only if the block did not fail and its own status has
                // neither a failure nor a warning.
                bool pass = !block.IsFailed && !qcStatus.IsFailed() && !qcStatus.HasWarning();
                // A repeat sample ID, from another block or run unit, is combined with AND:
                // passing blocks 1 and 2 but warning in block 3 gives false.
                if (!SampleIdsWithPassStatusPerDarId[darId].TryAdd(sample.SampleId, pass))
                {
                    SampleIdsWithPassStatusPerDarId[darId][sample.SampleId] &= pass;
                }
            }
        }
    }
    
    internal void AccumulateAssaysWithBimodalDistribution(HashSet<DarId> darIds)
    {
        foreach (DarId darId in darIds)
        {
            // The union removes duplicates, so an assay bimodal in several lots is listed once.
            AssaysWithBimodalDistribution.UnionWith(_panelService.Lot(darId).BimodalAssays);
        }
    }
}
