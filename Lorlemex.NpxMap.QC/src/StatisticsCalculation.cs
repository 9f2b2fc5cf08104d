/*
 * Computes per-lot QC statistics for the included run units: an inter-CV per assay built from
 * control-sample NPX averages, plus mean intra- and inter-CVs at lot, plate and block level.
 * CalculateProjectStatistics runs a fixed sequence: it collects per-block control NPX averages per
 * assay, turns them into each lot's assay InterCV entries, then folds run-unit and block CVs into
 * streaming averages and copies those into the result. The private dictionaries are instance state
 * that each step reads from the step before and that is cleared before returning. Because of this,
 * one instance handles one call at a time.
 */
using Lorlemex.NpxMap.Common;
using System.Collections.Generic;
using System.Linq;

namespace Lorlemex.NpxMap.QC;

public class StatisticsCalculation(PanelService panelService)
{
    private PanelService _panelService = panelService;
    /// <summary>
    /// Per assay, one Pc and one Int average of control-sample NPX for each non-failed block that
    /// had control values. It is keyed by assay only, so every lot containing that assay appends to
    /// the same lists.
    /// </summary>
    private readonly Dictionary<LorlemexId, ControlNpxMedians> _controlNpxMediansPerAssay = new();

    #region Properties

    private ProjectStatistics ProjectStatistics { get; set; } = new();
    /// <summary>
    /// One entry per lot, filled only from the first run unit of that lot that
    /// AggregateInterCVMeans sees.
    /// </summary>
    private Dictionary<DarId, InterCVMeans> InterCVMeansPerLot { get; set; } = new();
    /// <summary>
    /// Per lot, the mean of its plates' intra-CV means, plus per block the mean of the plates'
    /// block means.
    /// </summary>
    private Dictionary<DarId, RunUnitAndBlockMean> IntraCVMean { get; set; } = new();
    /// <summary>
    /// Per lot and plate, running means of raw assay intra-CVs, both over all blocks and for each
    /// block.
    /// </summary>
    private Dictionary<DarId, Dictionary<PlateId, RunUnitAndBlockMean>> PreIntraCVMean { get; set; } = new();

    #endregion Properties

    #region CalculateStatistics
    /// <summary>
    /// Calculates various statistics for a collection of RunUnitData objects.
    /// </summary>
    /// <param name="runUnitDatas">The collection of RunUnitData objects.</param>
    /// <returns>The ProjectStatistics object containing the calculated statistics.</returns>
    public ProjectStatistics CalculateProjectStatistics(IEnumerable<RunUnitData> runUnitDatas)
    {
        // Excluded run units are dropped here and take no part in any later step.
        var runUnitDataList = runUnitDatas.Where(runUnitData => runUnitData.Info.Included).ToList();

        // Control averages are appended plate by plate, so each assay's lists are in plate order.
        foreach (var plate in runUnitDataList.Select(p => p.Info.PlateId).Distinct())
        {
            foreach (var dataset in runUnitDataList.Where(x => x.Info.PlateId == plate))
            {
                StoreControlNpxValues(dataset);
            }
        }

        // This must be filled before CalculateCVMeans runs, because AggregateInterCVMeans reads
        // each lot's AssayCVs from it.
        ProjectStatistics = new ProjectStatistics();
        // One LotStatistics per DarId. The assay list comes only from the group's first run unit,
        // so an assay that appears only in later run units of the lot gets no entry.
        foreach (var (darId, assays) in runUnitDataList
                     .GroupBy(x => x.Info.DarId, (key, g) => (DarId: key,
                         Assays: g.First().GetNonControlAssays(false).Select(assay => assay.LorlemexId)))){
            ProjectStatistics[darId] = CalculateLotStatistics(assays);
        }

        // Once every lot has taken its InterCV inputs the control averages are dropped, so a later
        // call starts empty.
        _controlNpxMediansPerAssay.Clear();

        CalculateCVMeans(runUnitDataList);

        // The intermediate means are dropped after being copied into ProjectStatistics, which is
        // the only state kept after the call.
        InterCVMeansPerLot.Clear();
        IntraCVMean.Clear();
        PreIntraCVMean.Clear();

        return ProjectStatistics;
    }

    private LotStatistics CalculateLotStatistics(IEnumerable<LorlemexId> assays)
    {
        var lotStatistics = new LotStatistics();

        foreach (var lorlemexId in assays)
        {
            // An assay with no stored control averages still gets an entry, with both InterCVs
            // built from an empty list.
            lotStatistics.AssayCVs[lorlemexId] = new AssayStatistics
            {
                InterCVPc = _controlNpxMediansPerAssay.TryGetValue(lorlemexId, out var controlNpxPcMedians)
                    ? new InterCV(controlNpxPcMedians.ControlNpxPcMedians) : new InterCV([]),
                InterCVInt = _controlNpxMediansPerAssay.TryGetValue(lorlemexId, out var controlNpxIntMedians)
                    ? new InterCV(controlNpxIntMedians.ControlNpxIntMedians) : new InterCV([]),
            };
        }
        return lotStatistics;
    }

    private void StoreControlNpxValues(RunUnitData dataset)
    {
        foreach (var block in dataset.Blocks)
        {
            if (!block.IsFailed)
            {
                // Only sample-control samples that are not failed feed the averages.
                var filter = dataset.GetSampleFilterNoFailed(block, SampleType.SampleControl);

                foreach (var controlAssay in block.GetNonControlAssays(false).Where(a => _panelService.Lot(dataset.Info.DarId).IsCVAssay(a.AssayName)))
                {
                    var controlNpxPcValues = controlAssay.GetFilteredPcNpx(filter).ToList();
                    var controlNpxIntValues = controlAssay.GetFilteredIntNpx(filter).ToList();
                    // A block with no Pc control values adds nothing for this assay. Both lists
                    // are appended together, so they always stay the same length.
                    if (controlNpxPcValues.Count == 0)
                        continue;
                    // TryAdd creates the holder only on the assay's first contributing block.
                    // Later blocks append to it.
                    _controlNpxMediansPerAssay.TryAdd(controlAssay.LorlemexId, new ControlNpxMedians());
                    _controlNpxMediansPerAssay[controlAssay.LorlemexId].ControlNpxPcMedians.Add(new DoubleType(controlNpxPcValues.Average()));
                    _controlNpxMediansPerAssay[controlAssay.LorlemexId].ControlNpxIntMedians.Add(new DoubleType(controlNpxIntValues.Average()));
                }
            }
        }
    }

    private void CalculateCVMeans(IEnumerable<RunUnitData> runUnitDatas)
    {
        foreach (var runUnitData in runUnitDatas)
        {
            AggregatePreIntraCVMean(runUnitData);
            AggregateInterCVMeans(runUnitData);
        }

        AggregateIntraCVMean();
        UpdateProjectStatisticsWithCVMeans();
    }

    private void AggregatePreIntraCVMean(RunUnitData runUnitData)
    {
        foreach (var batch in runUnitData.Blocks)
        {
            var dataset = runUnitData.Info.DarId;
            var plate = runUnitData.Info.PlateId;
            var block = batch.Block;

            // Lot, plate and block entries are fetched or created here. Run units that share a
            // DarId and PlateId accumulate into the same plate entry.
            if (!PreIntraCVMean.TryGetValue(dataset, out var datasetPlateMeans))
            {
                datasetPlateMeans = new Dictionary<PlateId, RunUnitAndBlockMean>();
                PreIntraCVMean.Add(dataset, datasetPlateMeans);
            }

            if (!datasetPlateMeans.TryGetValue(plate, out var plateMeans))
            {
                plateMeans = new RunUnitAndBlockMean();
                datasetPlateMeans.Add(plate, plateMeans);
            }

            if (!plateMeans.BlockAverages.TryGetValue(block, out var averageOfBlock))
            {
                averageOfBlock = new StreamingAverage();
                plateMeans.BlockAverages.Add(block, averageOfBlock);
            }

            var lot = _panelService.Lot(dataset);

            // Every finite intra-CV of the block's CV assays feeds both the plate-wide mean and
            // this block's mean. A missing IntraCV becomes NaN and is filtered out.
            plateMeans.RunUnitAverage.UpdateAverageWithValues(
                batch.GetCVAssays(lot)
                    .Select(assay => assay.IntraCV?.Value ?? double.NaN)
                    .Where(value => !double.IsNaN(value)));

            averageOfBlock.UpdateAverageWithValues(
                batch.GetCVAssays(lot)
                    .Select(assay => assay.IntraCV?.Value ?? double.NaN)
                    .Where(value => !double.IsNaN(value)));
        }
    }

    private void AggregateIntraCVMean()
    {
        foreach (var (dataset, runUnitBatchMeans) in PreIntraCVMean)
        {
            // Aggregate Pre-IntraCVMean means
            foreach (var (plateId, runUnitBatchMean) in runUnitBatchMeans)
            {
                if (!IntraCVMean.TryGetValue(dataset, out var intraCvMean))
                {
                    intraCvMean = new RunUnitAndBlockMean();
                    IntraCVMean.Add(dataset, intraCvMean);
                }
                // Each plate adds its mean as a single value, so plates weigh equally whatever
                // their assay counts. For example, plate means of 4 (from 100 values) and 8 (from
                // 2 values) give 6. A plate with no values has a NaN mean, which UpdateAverageWith
                // skips.
                intraCvMean.RunUnitAverage.UpdateAverageWith(PreIntraCVMean[dataset][plateId].RunUnitAverage.Average);

                foreach (var block in runUnitBatchMean.BlockAverages.Select(kvp => kvp.Key))
                {
                    if (!intraCvMean.BlockAverages.TryGetValue(block, out var averageOfBlock))
                    {
                        averageOfBlock = new StreamingAverage();
                        intraCvMean.BlockAverages.Add(block, averageOfBlock);
                    }
                    // Per block, each plate's block mean is likewise added as one equally weighted
                    // value.
                    averageOfBlock.UpdateAverageWith(PreIntraCVMean[dataset][plateId].BlockAverages[block].Average);
                }
            }
        }
    }

    private void AggregateInterCVMeans(RunUnitData runUnitData)
    {
        var darId = runUnitData.Info.DarId;

        // Only the first run unit of each lot is processed. Later ones return here because the lot
        // already has an entry.
        if (!InterCVMeansPerLot.TryAdd(darId, new InterCVMeans()))
        {
            return;
        }

        foreach (var batch in runUnitData.Blocks)
        {
            var block = batch.Block;
            InterCVMeansPerLot[darId].InterCVPcMean.BlockAverages.TryAdd(block, new StreamingAverage());
            InterCVMeansPerLot[darId].InterCVIntMean.BlockAverages.TryAdd(block, new StreamingAverage());

            // The lot-wide set of assay inter-CVs is added once per block. Since the same values
            // are added each time, the mean stays equal to the lot-wide mean of those inter-CVs.
            InterCVMeansPerLot[darId].InterCVPcMean.RunUnitAverage.UpdateAverageWithValues(
                ProjectStatistics[darId].AssayCVs.Values.Select(assay => assay.InterCVPc.Value));
            InterCVMeansPerLot[darId].InterCVIntMean.RunUnitAverage.UpdateAverageWithValues(
                ProjectStatistics[darId].AssayCVs.Values.Select(assay => assay.InterCVInt.Value));

            foreach (var assay in batch.GetNonControlAssays(false))
            {
                // A block's means cover only its non-control assays that have an entry in the
                // lot's AssayCVs.
                if (ProjectStatistics[darId].AssayCVs.TryGetValue(assay.LorlemexId, out var cv))
                {
                    InterCVMeansPerLot[darId].InterCVPcMean.BlockAverages[block].UpdateAverageWith(cv.InterCVPc.Value);
                    InterCVMeansPerLot[darId].InterCVIntMean.BlockAverages[block].UpdateAverageWith(cv.InterCVInt.Value);
                }
            }
        }
    }

    private void UpdateProjectStatisticsWithCVMeans()
    {
        // The indexers below expect each lot to have had at least one block, so that its pre-intra
        // and intra entries exist.
        foreach (var (dataset, stats) in ProjectStatistics)
        {
            stats.InterCVPcMean = InterCVMeansPerLot[dataset].InterCVPcMean.RunUnitAverage.Average;
            stats.InterCVIntMean = InterCVMeansPerLot[dataset].InterCVIntMean.RunUnitAverage.Average;
            stats.IntraCVMean = IntraCVMean[dataset].RunUnitAverage.Average;

            stats.PlateStatistics = [];
            foreach (var plate in PreIntraCVMean[dataset].Keys)
            {
                var plateStats = new Dictionary<Block, PlateIntraCvMean>();
                foreach (var block in PreIntraCVMean[dataset][plate].BlockAverages.Keys)
                {
                    plateStats.Add(
                        block, new PlateIntraCvMean
                    {
                        IntraCvMean = PreIntraCVMean[dataset][plate].BlockAverages[block].Average,
                    });
                }
                stats.PlateStatistics.Add(plate, new PlateStatistics
                {
                    IntraCvMeans = plateStats,
                });
            }

            // The block keys come from the lot's first run unit. The intra-CV lookup finds them
            // because every run unit's blocks were added to IntraCVMean.
            foreach (var block in InterCVMeansPerLot[dataset].InterCVPcMean.BlockAverages.Keys)
            {
                stats.BlockStatistics.Add(
                    block, new BlockStatistics
                    {
                        InterCVPcMean = InterCVMeansPerLot[dataset].InterCVPcMean.BlockAverages[block].Average,
                        InterCVIntMean = InterCVMeansPerLot[dataset].InterCVIntMean.BlockAverages[block].Average,
                        IntraCVMean = IntraCVMean[dataset].BlockAverages[block].Average,

                    }
                );
            }
        }
    }
    #endregion CalculateStatistics

    #region Records

    /// <summary>
    /// Per assay, parallel lists of control Pc and Int averages, with one item for each
    /// contributing block.
    /// </summary>
    private sealed record ControlNpxMedians
    {
        public readonly List<IDoubleType> ControlNpxPcMedians = [];

        public readonly List<IDoubleType> ControlNpxIntMedians = [];
    }

    private sealed record InterCVMeans
    {
        public readonly RunUnitAndBlockMean InterCVPcMean = new();
        public readonly RunUnitAndBlockMean InterCVIntMean= new();
    }

    /// <summary>
    /// Pairs an overall running mean with one running mean per block.
    /// </summary>
    private sealed record RunUnitAndBlockMean
    {
        public StreamingAverage RunUnitAverage { get; init; } = new();
        public Dictionary<Block, StreamingAverage> BlockAverages { get; init; } = [];
    }

    #endregion Records
}
