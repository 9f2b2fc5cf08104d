/*
 * Runs quality control and NPX normalization over the counts of one block of assays.
 * PerformCountsQc runs the count checks in a fixed order. It first sums counts per well, then each
 * check builds one status per well and ORs it into SampleBlockQcStatus, and block-level plate and
 * negative control checks then set BlockQcStatus. The later methods read that shared state: ExtNpx
 * is computed from extension-control counts, then plate-control and sample-median normalization
 * run only for blocks whose status is exactly PASS, with failed wells excluded through the run
 * unit's filters. CalculateSystematicEffects scores plate-layout patterns in median-centred ExtNpx
 * per assay and raises block flags when more than a tenth of assays show one.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC;

/// <summary>
/// CONTROL_SAMPLES holds every SampleType for which IsAnyValidType holds, other than Sample. The
/// low-control checks fail these types at counts where a Sample only warns.
/// </summary>
public static class BlockDataExtensions
{
    // these are used to determine some fails/warns during QC, and
    // having a collection makes the code nicer and more streamlined.
    private static readonly SampleType[] CONTROL_SAMPLES =
        Enum.GetValues<SampleType>().Where(st => st.IsAnyValidType() && st != SampleType.Sample).ToArray();

    /// <summary>
    /// The order matters. SumCount must come first because MissingSampleIndicesQc replaces
    /// SampleBlockQcStatus with a fresh list built from CountsPerSample, and every later check ORs
    /// into that list with Zip, so a flag set before it would be lost. The ratio check skips wells
    /// already failed by the earlier checks, and the plate and negative control checks count wells
    /// by their combined per-well status.
    /// </summary>
    internal static void PerformCountsQc(
        this BlockData blockData, Lot lot, List<SampleType> sampleTypes, SampleFilter ncFilter, SampleFilter pcFilter,
        SampleFilter ncAndEmptyFilter, SampleFilter pcAndSampleCtrlFilter
    )
    {
        blockData.SumCount();
        blockData.MissingSampleIndicesQc();
        blockData.LowInternalAmpCtrlQc(sampleTypes);
        blockData.LowInternalIncCtrlQc(sampleTypes);
        blockData.LowInternalExtCtrlQc(sampleTypes);
        blockData.DeviatingPlateCtrlAmpCtrlQc(lot, sampleTypes);
        blockData.DeviatingPlateCtrlIncCtrlQc(lot, sampleTypes);
        blockData.DeviatingPlateCtrlExtCtrlQc(lot, sampleTypes);
        blockData.SampleInsteadOfNcOrEmptyQc(ncAndEmptyFilter);
        blockData.LowInternalIncCtrlRatioQc(sampleTypes, pcAndSampleCtrlFilter);
        blockData.PerformPcQc(pcFilter);
        blockData.PerformNcQc(ncFilter);

        // Only after all flags are combined does MarkAsPassedIfOk turn each well and the block
        // into their passed state where nothing failed.
        blockData.SampleBlockQcStatus = blockData.SampleBlockQcStatus.Select(b => b.MarkAsPassedIfOk()).ToList();
        blockData.BlockQcStatus = blockData.BlockQcStatus.MarkAsPassedIfOk();
    }

    internal static void SumCount(this BlockData blockData)
    {
        // Adds the counts of every assay, control assays included, well by well: each assay gives
        // a sequence of values and Aggregate zips them pairwise. Two assays with wells [3, 5] and
        // [10, 20] give [13, 25]. Zip stops at the shortest sequence, and Aggregate without a seed
        // needs at least one assay.
        blockData.CountsPerSample = blockData.GetAllAssays()
            .Select(assay => assay.Counts.Select(count => count.Value))
            .Aggregate((a, b) => a.Zip(b, (aCount, bCount) => aCount + bCount))
            .Select(num => new Counts(num))
            .ToList();
    }

    internal static void MissingSampleIndicesQc(this BlockData blockData)
    {
        // A well totalling 9800 counts over all assays gets MissingSampleIndex, while 12000 gets
        // NA. Assigning rather than ORing discards any earlier per-well status.
        blockData.SampleBlockQcStatus = blockData.CountsPerSample
            .Select(count => count.Value <= 10000
                ? SampleBlockQcStatus.MissingSampleIndex
                : SampleBlockQcStatus.NA
            )
            .ToList();
    }

    /// <summary>
    /// Grades each well's amplification-control count by sample type, with cases tried in order. A
    /// count of 150 or less fails any type, and 151 to 500 fails a control type but only warns a
    /// Sample. Above 500, or 151 to 500 for a type that is neither, gives NA. For example, 300
    /// counts fail a PlateControl well and warn a Sample well.
    /// </summary>
    internal static void LowInternalAmpCtrlQc(this BlockData blockData, List<SampleType> sampleTypes)
    {
        var resultAmp = blockData.AmpCtrl.Counts.Zip(sampleTypes, (counts, sampleType) => (counts, sampleType))
            .Select(sample =>
            {
                switch (sample.counts.Value)
                {
                    case <= 500 and > 150
                        when CONTROL_SAMPLES.Contains(sample.sampleType):
                    case <= 150:
                        return SampleBlockQcStatus.LowAmpCtrlFail;
                    case <= 500 when sample.sampleType == SampleType.Sample:
                        return SampleBlockQcStatus.LowAmpCtrlWarning;
                    default:
                        return SampleBlockQcStatus.NA;
                }
            });

        // Zip pairs wells by position, so the status list, control counts and sampleTypes must
        // share one well order; the shortest of them sets the new list length.
        blockData.SampleBlockQcStatus = blockData.SampleBlockQcStatus.Zip(resultAmp, (a, b) => a | b).ToList();
    }
    
    /// <summary>
    /// Same grading as the amplification check, using the incubation control's counts and flags
    /// with the same 150 and 500 thresholds.
    /// </summary>
    internal static void LowInternalIncCtrlQc(this BlockData blockData, List<SampleType> sampleTypes)
    {
        var resultInc = blockData.IncCtrl.Counts.Zip(sampleTypes, (counts, sampleType) => (counts, sampleType))
            .Select(sample =>
            {
                switch (sample.counts.Value)
                {
                    case <= 500 and > 150
                        when CONTROL_SAMPLES.Contains(sample.sampleType):
                    case <= 150:
                        return SampleBlockQcStatus.LowIncCtrlFail;
                    case <= 500 when sample.sampleType == SampleType.Sample:
                        return SampleBlockQcStatus.LowIncCtrlWarning;
                    default:
                        return SampleBlockQcStatus.NA;
                }
            });

        blockData.SampleBlockQcStatus = blockData.SampleBlockQcStatus.Zip(resultInc, (a, b) => a | b).ToList();
    }
    
    /// <summary>
    /// Same pattern for the extension control, but the upper bound is 1000: 800 counts fail a
    /// control-type well and warn a Sample well, while 1200 counts give NA.
    /// </summary>
    internal static void LowInternalExtCtrlQc(this BlockData blockData, List<SampleType> sampleTypes)
    {
        var resultExt = blockData.ExtCtrl.Counts.Zip(sampleTypes, (counts, sampleType) => (counts, sampleType))
            .Select(sample =>
            {
                switch (sample.counts.Value)
                {
                    case <= 1000 and > 150
                        when CONTROL_SAMPLES.Contains(sample.sampleType):
                    case <= 150:
                        return SampleBlockQcStatus.LowExtCtrlFail;
                    case <= 1000 when sample.sampleType == SampleType.Sample:
                        return SampleBlockQcStatus.LowExtCtrlWarning;
                    default:
                        return SampleBlockQcStatus.NA;
                }
            });

        blockData.SampleBlockQcStatus = blockData.SampleBlockQcStatus.Zip(resultExt, (a, b) => a | b).ToList();
    }

    /// <summary>
    /// Only PlateControl wells are checked. The amplification control's share of the well's total
    /// counts is taken as log2(control / total) and compared with the lot's limits for this block.
    /// For example, 1000 control counts out of 64000 give log2(1/64) = -6, which is flagged
    /// LowDeviateAmpCtrl when the lower limit is above -6. Both limits are dereferenced with !, so
    /// the lot must supply them.
    /// </summary>
    internal static void DeviatingPlateCtrlAmpCtrlQc(
        this BlockData blockData, Lot lot, List<SampleType> sampleTypes
    )
    {
        ControlAssay ampLotControl = lot.AmplificationControl(blockData.Block);

        // Divides each control count by that well's summed counts, so SumCount must already have
        // filled CountsPerSample.
        var resultAmp = blockData.CountsPerSample.Zip(blockData.AmpCtrl.Counts,
                (a, b) => Math.Log2((double)b.Value / a.Value))
            .Zip(sampleTypes, (frac, sampleType) => (frac, sampleType)).Select(sample =>
            {
                if (sample.sampleType != SampleType.PlateControl) return SampleBlockQcStatus.NA;

                double log2FoldChange = sample.frac;

                return log2FoldChange > ampLotControl.UpperLimit!.Value
                    ? SampleBlockQcStatus.HighDeviateAmpCtrl
                    : log2FoldChange < ampLotControl.LowerLimit!.Value
                        ? SampleBlockQcStatus.LowDeviateAmpCtrl
                        : SampleBlockQcStatus.NA;
            });

        blockData.SampleBlockQcStatus = blockData.SampleBlockQcStatus.Zip(resultAmp, (a, b) => a | b).ToList();
    }

    /// <summary>
    /// Same as the amplification check, using the incubation control counts and the lot's
    /// incubation limits for this block.
    /// </summary>
    internal static void DeviatingPlateCtrlIncCtrlQc(
        this BlockData blockData, Lot lot, List<SampleType> sampleTypes
    )
    {
        ControlAssay intLotControl = lot.IncubationControl(blockData.Block);

        var resultInc = blockData.CountsPerSample.Zip(blockData.IncCtrl.Counts,
                (a, b) => Math.Log2((double)b.Value / a.Value))
            .Zip(sampleTypes, (frac, sampleType) => (frac, sampleType)).Select(sample =>
            {
                if (sample.sampleType != SampleType.PlateControl) return SampleBlockQcStatus.NA;

                double log2FoldChange = sample.frac;

                return log2FoldChange > intLotControl.UpperLimit!.Value
                    ? SampleBlockQcStatus.HighDeviateIncCtrl
                    : log2FoldChange < intLotControl.LowerLimit!.Value
                        ? SampleBlockQcStatus.LowDeviateIncCtrl
                        : SampleBlockQcStatus.NA;
            });

        blockData.SampleBlockQcStatus = blockData.SampleBlockQcStatus.Zip(resultInc, (a, b) => a | b).ToList();
    }
    
    /// <summary>
    /// Same as the amplification check, using the extension control counts and the lot's extension
    /// limits for this block.
    /// </summary>
    internal static void DeviatingPlateCtrlExtCtrlQc(
        this BlockData blockData, Lot lot, List<SampleType> sampleTypes
    )
    {
        ControlAssay extLotControl = lot.ExtensionControl(blockData.Block);

        var resultExt = blockData.CountsPerSample.Zip(blockData.ExtCtrl.Counts,
                (a, b) => Math.Log2((double)b.Value / a.Value))
            .Zip(sampleTypes, (frac, sampleType) => (frac, sampleType)).Select(sample =>
            {
                if (sample.sampleType != SampleType.PlateControl) return SampleBlockQcStatus.NA;

                double log2FoldChange = sample.frac;

                return log2FoldChange > extLotControl.UpperLimit!.Value
                    ? SampleBlockQcStatus.HighDeviateExtCtrl
                    : log2FoldChange < extLotControl.LowerLimit!.Value
                        ? SampleBlockQcStatus.LowDeviateExtCtrl
                        : SampleBlockQcStatus.NA;
            });

        blockData.SampleBlockQcStatus = blockData.SampleBlockQcStatus.Zip(resultExt, (a, b) => a | b).ToList();
    }

    /// <summary>
    /// Flags filtered wells whose non-control assays look like real sample signal. The reference
    /// for each filtered well is the middle of its three internal-control counts. An assay scores 1
    /// in that well when its count is at least that reference.
    /// </summary>
    internal static void SampleInsteadOfNcOrEmptyQc(this BlockData blockData, SampleFilter filter)
    {
        double[] ampCountsSample = blockData.AmpCtrl.GetFilteredCounts(filter).Select(c => (double)c.Value)
            .ToArray();
        double[] incCountsSample = blockData.IncCtrl.GetFilteredCounts(filter).Select(c => (double)c.Value)
            .ToArray();
        double[] extCountsSample = blockData.ExtCtrl.GetFilteredCounts(filter).Select(c => (double)c.Value)
            .ToArray();
        // Sorting the three values and taking index 1 gives the median: amp 900, inc 400 and ext
        // 1500 give 900. The sequence is lazy and is enumerated again for each assay in
        // AssayFails.
        var medianCtrlCounts = ampCountsSample.Zip(incCountsSample)
            .Zip(extCountsSample,
                (t, s) =>
                    new[] { t.First, t.Second, s }.OrderBy(c => c).ToArray()[1]);

        // Needed since counts are now false positives in test scripts because of limited testing data
        List<IEnumerable<double>> counts = blockData.GetNonControlAssays().Select(AssayCounts).ToList();
        // Fewer than 10 non-control assays skips the check, which also keeps the unseeded
        // Aggregate below from seeing an empty list.
        if (counts.Count < 10)
            return;

        // Sums the 0/1 scores across assays position by position, giving one count per filtered
        // well.
        var failedSamples = counts.Select(AssayFails).Aggregate((first, second) => first.Zip(second).Select(t => t.First + t.Second))
            .ToList();

        // i walks every well so the flag lands at the right position in SampleBlockQcStatus, while
        // j advances only on filtered wells to match the positions in failedSamples.
        var j = 0;
        for (var i = 0; i < filter.Value.Count; i++)
        {
            if (!filter.Value[i])
            {
                continue;
            }

            // A well where 12 assays reach the control median gets the fail flag ORed in, since 12
            // > 10; exactly 10 does not.
            if (failedSamples.ElementAt(j) > 10) // This is the critical step.
            {
                blockData.SampleBlockQcStatus[i] |= SampleBlockQcStatus.SampleInsteadOfNegativeControlOrEmptyFail;
            }

            // Increment the counter of filtered samples
            j++;
        }

        // This return ends the body before the local functions, which capture filter and
        // medianCtrlCounts.
        return;

        // Getting counts from the assay
        IEnumerable<double> AssayCounts(AssayData a) => a.GetFilteredCounts(filter)
            .Select(c => (double)c.Value);

        // Calculating the failures by comparing to our limits
        IEnumerable<int> AssayFails(IEnumerable<double> a) => a.Zip(medianCtrlCounts)
            .Select(t => t.First >= t.Second ? 1 : 0);
    }
    
    /// <summary>
    /// Reference ratios come only from filtered wells that have not already failed an
    /// internal-control, plate-control or index check, so this must run after those checks. Three
    /// medians of CtrlRatio (inc with ext, inc with amp, ext with amp) are taken over those wells,
    /// then every well of the block is compared with them.
    /// </summary>
    internal static void LowInternalIncCtrlRatioQc(
        this BlockData blockData, List<SampleType> sampleTypes, SampleFilter filter
    )
    {
        var samples = blockData.GetFilteredSampleBlockQcStatus(filter).ToList();
        // samples and each filtered count list share the same filtered order, so after the Where,
        // position k refers to the same well in inc, ext and amp.
        var inc = samples.Zip(blockData.IncCtrl.GetFilteredCounts(filter)).Where(x => IsCtrlRatiosQcPassed(x.Item1)).Select(x => x.Item2).ToList();
        var ext = samples.Zip(blockData.ExtCtrl.GetFilteredCounts(filter)).Where(x => IsCtrlRatiosQcPassed(x.Item1)).Select(x => x.Item2).ToList();
        var amp = samples.Zip(blockData.AmpCtrl.GetFilteredCounts(filter)).Where(x => IsCtrlRatiosQcPassed(x.Item1)).Select(x => x.Item2).ToList();
        
        // Check for no valid control values
        if (inc.Count == 0 || ext.Count == 0 || amp.Count == 0)
        {
            // Without any surviving reference well no medians can be taken, so no ratio flags are
            // added.
            return;
        }
        
        double medianIncExtRatio =
            inc.Zip(ext)
                .Select(x => new CtrlRatio(x.Item1, x.Item2)).Median(false);
        
        double medianIncAmpRatio =
            inc.Zip(amp)
                .Select(x => new CtrlRatio(x.Item1, x.Item2)).Median(false);
        
        double medianExtAmpRatio =
            ext.Zip(amp)
                .Select(x => new CtrlRatio(x.Item1, x.Item2)).Median(false);

        // Pairs each well's sample type with its three control counts across the whole block, not
        // just the filtered wells.
        var result = sampleTypes.Zip(blockData.IncCtrl.GetAllCounts(), (sampleType, inc) => (sampleType, inc)).Zip(blockData.ExtCtrl.GetAllCounts(), (first, ext) => (first.sampleType, first.inc, ext)).Zip(blockData.AmpCtrl.GetAllCounts(), (first, amp) => (first.sampleType, first.inc, first.ext, amp)).Select(x =>
        {
            double incExtRatio = new CtrlRatio(x.inc, x.ext).Value - medianIncExtRatio;
            double incAmpRatio = new CtrlRatio(x.inc, x.amp).Value - medianIncAmpRatio;
            double extAmpRatio = Math.Abs(new CtrlRatio(x.ext, x.amp).Value - medianExtAmpRatio);
            // A well is flagged when both ratios involving the incubation control sit more than
            // 3.5 below their medians while ext with amp stays within 3.5 of its median.
            // Deviations of -4, -4.2 and 0.3 flag the well, while -4, -4.2 and 3.6 do not.
            if (incExtRatio < -3.5 && incAmpRatio < -3.5 && extAmpRatio < 3.5)
            {
                // Samples only warn; negative, plate and sample controls fail; any other type gets
                // NA.
                return x.sampleType switch
                {
                    SampleType.Sample => SampleBlockQcStatus.LowIncCtrlRatioWarning,
                    SampleType.NegativeControl => SampleBlockQcStatus.LowIncCtrlRatioFail,
                    SampleType.PlateControl => SampleBlockQcStatus.LowIncCtrlRatioFail,
                    SampleType.SampleControl => SampleBlockQcStatus.LowIncCtrlRatioFail,
                    _ => SampleBlockQcStatus.NA
                };
            }
            return SampleBlockQcStatus.NA;
        });

        blockData.SampleBlockQcStatus =
            blockData.SampleBlockQcStatus.Zip(result, (a, b) => a | b).ToList();
    }

    /// <summary>
    /// Keeps wells already failed for internal controls, plate control or index out of the
    /// reference medians.
    /// </summary>
    internal static bool IsCtrlRatiosQcPassed(SampleBlockQcStatus status) // This criteria is based on SampleBlockQCStatus.IsPcQCFailed
    {
        return !status.IsInternalCtrlQcFailed() &&
               !status.IsPcQcFailed() &&
               !status.IsIndexQcFailed();
    }

    /// <summary>
    /// The block needs more non-failed plate-control wells than both 2 and half of the filtered
    /// plate controls. Six plate controls need at least 4 unfailed and four need at least 3. With 2
    /// or fewer filtered plate controls the block always gets PlateControlFail.
    /// </summary>
    internal static void PerformPcQc(this BlockData block, SampleFilter pcFilter)
    {
        List<SampleBlockQcStatus> filteredPcSamples = block.GetFilteredSampleBlockQcStatus(pcFilter);
        block.BlockQcStatus |= filteredPcSamples.Count(status => !status.IsFailed()) >
                               Math.Max(2, filteredPcSamples.Count * 0.5)
            ? BlockQCStatus.PASS
            : BlockQCStatus.PlateControlFail;
    }

    /// <summary>
    /// One non-failed negative-control well is enough; none, including an empty filter result, sets
    /// NegativeControlFail.
    /// </summary>
    internal static void PerformNcQc(this BlockData block, SampleFilter ncFilter)
    {
        List<SampleBlockQcStatus> filteredNcSamples = block.GetFilteredSampleBlockQcStatus(ncFilter);
        block.BlockQcStatus |= filteredNcSamples.Count(status => !status.IsFailed()) > 0
            ? BlockQCStatus.PASS
            : BlockQCStatus.NegativeControlFail;
    }

    /// <summary>
    /// Builds one warning per assay: three leading NA entries, then one per non-control assay. A
    /// non-control assay gets WARN when its count is at least the median of the well's three
    /// internal-control counts in all filtered negative-control wells, and PASS otherwise.
    /// </summary>
    internal static void PerformAssayQc(this BlockData block, SampleFilter ncFilter)
    {
        if (!ncFilter.Any())
        {
            // When ncFilter.Any() is false every entry is NA, keeping the list three longer than
            // the non-control assay count, as in the main branch.
            block.AssayQcWarns = Enumerable.Repeat(AssayQcWarn.NA, block.GetNonControlAssays().Count() + 3).ToList();
            return;
        }

        var controlMedianByItemValue = block.AmpCtrl.GetFilteredCounts(ncFilter)
            .Zip(block.IncCtrl.GetFilteredCounts(ncFilter), block.ExtCtrl.GetFilteredCounts(ncFilter))
            .Select(intCtrl =>
                new List<Counts> { intCtrl.First, intCtrl.Second, intCtrl.Third }.Median()).ToList();

        var assayWarns = new List<AssayQcWarn> { AssayQcWarn.NA, AssayQcWarn.NA, AssayQcWarn.NA };
        foreach (var assay in block.GetNonControlAssays())
        {
            var filteredAssay = assay.GetFilteredCounts(ncFilter).ToList();
            // With 8 filtered negative-control wells, an assay at or above the median in all 8
            // gives i = 8 and WARN, while 7 of 8 gives PASS.
            var i = filteredAssay.Zip(controlMedianByItemValue, (assay, median) => assay.Value >= median ? 1 : 0).Sum();
            assayWarns.Add(i >= filteredAssay.Count ? AssayQcWarn.WARN : AssayQcWarn.PASS);
        }

        block.AssayQcWarns = assayWarns;
    }

    /// <summary>
    /// Computes ExtNpx for every assay, control assays included, from each well's count and the
    /// extension-control count in the same well. Only plate-control wells also pass the lot factor
    /// looked up by the assay's LorlemexId. samples must follow the same well order as the counts,
    /// since Zip pairs by position and stops at the shortest.
    /// </summary>
    internal static void CalculateExtNpx
    (
        this BlockData block, List<Well> samples, Func<LorlemexId, PlateControlLotFactor> lotFactorLookup
    )
    {
        var extCounts = block.ExtCtrl.GetAllCounts()
            .ToList();

        foreach (var assay in block.GetAllAssays())
        {
            assay.ExtNpx = assay.GetAllCounts()
                .Zip(extCounts, (count, extCount) => (count, extCount))
                .Zip(samples, (counts, sample) => (sample.SampleType, counts.count, counts.extCount))
                .Select(sample => sample.SampleType == SampleType.PlateControl
                    ? new ExtNpx(sample.count, sample.extCount, lotFactorLookup(assay.LorlemexId))
                    : new ExtNpx(sample.count, sample.extCount))
                .ToList();
        }
    }

    /// <summary>
    /// Needs ExtNpx from CalculateExtNpx. The reference is the median ExtNpx over the block's
    /// non-failed plate-control wells. Each non-failed well of the four listed types gets NpxPcNorm
    /// from its ExtNpx and that median, and every other well gets NaN.
    /// </summary>
    internal static void CalculateNpxPcNorm(this BlockData block, RunUnitData runUnit)
    {
        SampleFilter plateControlFilter = runUnit.GetSampleFilterNoFailed(block, SampleType.PlateControl);

        List<SampleType> sampleTypesForNormalization = new()
        {
            SampleType.Sample,
            SampleType.PlateControl,
            SampleType.NegativeControl,
            SampleType.SampleControl
        };
        SampleFilter calculateNpxPcNormFilter = runUnit.GetSampleFilterNoFailed(block, sampleTypesForNormalization);

        foreach (var assay in block.GetAllAssays())
        {
            // The status must equal PASS exactly; otherwise every well gets NaN, keeping the list
            // as long as ExtNpx.
            if (block.BlockQcStatus == BlockQCStatus.PASS)
            {
                var plateControlExtNpxsMedian =
                    assay.GetFilteredExtNpx(plateControlFilter).Median(false);

                assay.NpxPcNorm = assay.GetExtNpx
                    .Zip(calculateNpxPcNormFilter.Value, (extNpx, calculate) => (extNpx, calculate))
                    .Select(tuple => tuple.calculate
                        ? new NpxPcNorm(tuple.extNpx, plateControlExtNpxsMedian)
                        : new NpxPcNorm(double.NaN))
                    .ToList();
            }
            else
            {
                assay.NpxPcNorm = Enumerable.Repeat(new NpxPcNorm(double.NaN), assay.ExtNpx.Count).ToList();
            }
        }
    }

    /// <summary>
    /// For assays the lot lists as bimodal, NpxIntNorm copies NpxPcNorm, so CalculateNpxPcNorm must
    /// run first. Other assays are normalized against the median ExtNpx of the non-failed Sample
    /// wells, but only if the block passed and at least one such well exists. Otherwise all their
    /// wells get NaN.
    /// </summary>
    internal static void CalculateNpxIntNorm(this BlockData block, RunUnitData runUnit, Lot lot)
    {
        var internalControlFilter = runUnit.GetSampleFilterNoFailed(block, SampleType.Sample);
        
        List<SampleType> sampleTypesForNormalization = new()
        {
            SampleType.Sample,
            SampleType.PlateControl,
            SampleType.NegativeControl,
            SampleType.SampleControl
        };
        SampleFilter calculateNpxIntNormFilter = runUnit.GetSampleFilterNoFailed(block, sampleTypesForNormalization);

        foreach (var assay in block.GetAllAssays())
        {
            if (lot.BimodalAssays.Contains(assay.AssayName))
            {
                assay.NpxIntNorm = assay.NpxPcNorm.Select(npxPcNorm => new NpxIntNorm(npxPcNorm.Value)).ToList();
            }
            else if (block.BlockQcStatus == BlockQCStatus.PASS && internalControlFilter.Value.Contains(true))
            {
                double sampleExtNpxsMedian = assay.GetFilteredExtNpx(internalControlFilter)
                    .Median(false);

                // Wells outside the non-failed four-type filter get NaN, as in plate-control
                // normalization.
                assay.NpxIntNorm = assay.GetExtNpx
                    .Zip(calculateNpxIntNormFilter.Value, (extNpx, calculate) => (extNpx, calculate))
                    .Select(tuple => tuple.calculate
                        ? new NpxIntNorm(tuple.extNpx, sampleExtNpxsMedian)
                        : new NpxIntNorm(double.NaN))
                    .ToList();
            }
            else
            {
                assay.NpxIntNorm = Enumerable.Repeat(new NpxIntNorm(double.NaN), assay.ExtNpx.Count).ToList();
            }
        }
    }
    
    /// <summary>
    /// Looks for spatial patterns in each non-control assay over wells of the four listed types,
    /// failed ones included. Fewer than 64 such wells skips the check and leaves assay and block
    /// flags unchanged. ExtNpx values are centred on their median and paired with well indices by
    /// position, so GetFilteredExtNpx and GetFilteredSamples must return wells in the same order.
    /// </summary>
    internal static void CalculateSystematicEffects(this BlockData block, RunUnitData runUnit)
    {
        SampleFilter filterForSystematicEffects = runUnit.GetSampleFilter(new List<SampleType>
        {
            SampleType.SampleControl,
            SampleType.Sample,
            SampleType.NegativeControl,
            SampleType.PlateControl
        });

        List<Well> samples = runUnit.GetFilteredSamples(filterForSystematicEffects).ToList();

        if (samples.Count < 64)
        {
            return;
        }

        // One counter per effect, counting how many assays raise it; only these effects are
        // aggregated to the block.
        var effectCounters = new Dictionary<SystematicEffects, int>
        {
            { SystematicEffects.ColumnGradient, 0 },
            { SystematicEffects.RowGradient, 0 },
            { SystematicEffects.DiagonalGradient1, 0 },
            { SystematicEffects.DiagonalGradient2, 0 },
            { SystematicEffects.DiagonalGradient3, 0 },
            { SystematicEffects.DiagonalGradient4, 0 },
            { SystematicEffects.AltColumnPattern, 0 },
            { SystematicEffects.FourColPattern1, 0 },
            { SystematicEffects.FourColPattern2, 0 },
            { SystematicEffects.FourColPattern3, 0 },
            { SystematicEffects.Column, 0 },
            { SystematicEffects.Row, 0 }
        };
        
        foreach (var assay in block.GetNonControlAssays())
        {
            var extNpxsFiltered = assay.GetFilteredExtNpx(filterForSystematicEffects).ToList();
            var extNpxPlateMedian = extNpxsFiltered.Median(false);
            
            var stdNpx = extNpxsFiltered.Select(extNpx => extNpx.Value - extNpxPlateMedian)
                .Zip(samples, (mcNpx, sample) => (mcNpx, index: sample.WellIndex)).ToList();
            
            // Only wells with a defined value at least 0.5 away from the median take part; NaN
            // wells are dropped.
            var stdNpxWithMask = stdNpx.Where(sample => !double.IsNaN(sample.mcNpx))
                .Where(sample => Math.Abs(sample.mcNpx) >= 0.5).ToList();

            // Pattern masks are scored only with at least 40 such wells. Each well keeps just the
            // sign of its deviation: +1 above the median, -1 below.
            if (stdNpxWithMask.Count >= 40)
            {
                List<(int sign, WellIndex index)> calcStd0005 = stdNpxWithMask.Select(npx => (npx.mcNpx > 0 ? 1 : -1, npx.index)).ToList();

                assay.SystematicEffects |= CalculateMaskingCutoff(calcStd0005, SystematicEffects.ColumnGradient);
                assay.SystematicEffects |= CalculateMaskingCutoff(calcStd0005, SystematicEffects.RowGradient);
                assay.SystematicEffects |= CalculateMaskingCutoff(calcStd0005, SystematicEffects.DiagonalGradient1);
                assay.SystematicEffects |= CalculateMaskingCutoff(calcStd0005, SystematicEffects.DiagonalGradient2);
                assay.SystematicEffects |= CalculateMaskingCutoff(calcStd0005, SystematicEffects.DiagonalGradient3);
                assay.SystematicEffects |= CalculateMaskingCutoff(calcStd0005, SystematicEffects.DiagonalGradient4);
                assay.SystematicEffects |= CalculateMaskingCutoff(calcStd0005, SystematicEffects.AltColumnPattern);
                assay.SystematicEffects |= CalculateMaskingCutoff(calcStd0005, SystematicEffects.FourColPattern1);
                assay.SystematicEffects |= CalculateMaskingCutoff(calcStd0005, SystematicEffects.FourColPattern2);
                assay.SystematicEffects |= CalculateMaskingCutoff(calcStd0005, SystematicEffects.FourColPattern3);
            }

            // Row and column checks use the stricter 0.75 deviation and run whether or not the
            // 40-well minimum was met.
            var stdNpxWithMask75 = stdNpx.Where(sample => !double.IsNaN(sample.mcNpx))
                .Where(sample => Math.Abs(sample.mcNpx) >= 0.75).ToList();
            
            var calcStd075 = stdNpxWithMask75.Select(npx => (npx.mcNpx > 0 ? 1 : -1, npx.index)).ToList();

            foreach (var row in Enumerable.Range(1, 8))
            {
                // Indices are 1-based with 12 wells per row, so row 2 covers 13 to 24. Signs in a
                // row are summed and the absolute value taken, so Row is raised when one direction
                // outnumbers the other by at least 8, such as 9 wells above and 1 below.
                var count = Math.Abs(calcStd075.Where(sample => sample.index.Value >= (row - 1) * 12 + 1 && sample.index.Value <= row * 12).Sum(sample => sample.Item1));
                assay.SystematicEffects |= count >= 8 ? SystematicEffects.Row : 0;
            }

            foreach (var column in Enumerable.Range(0, 12))
            {
                // (index - 1) % 12 gives the 0-based column, so indices 1, 13 and 25 fall in
                // column 0; the same net-sign threshold of 8 raises Column.
                var count = Math.Abs(calcStd075.Where(sample => (sample.index.Value - 1) % 12 == column ).Sum(sample => sample.Item1));
                assay.SystematicEffects |= count >= 8 ? SystematicEffects.Column : 0; 
            }

            // Counting uses the raw flags, before GetSystematicEffectsByBlockPriority reduces
            // them.
            foreach(var effectCounter in effectCounters.Keys)
            {
                if (assay.SystematicEffects.HasFlag(effectCounter))
                {
                    effectCounters[effectCounter]++;
                }
            }
            assay.SystematicEffects = assay.SystematicEffects.GetSystematicEffectsByBlockPriority();
            assay.SystematicEffects = assay.SystematicEffects.MarkAsPassedIfOk();
        }
        
        // The denominator counts all non-control assays, including those whose pattern masks were
        // skipped for having fewer than 40 wells.
        var normalSamplesCount = block.GetNonControlAssays().Count();
        foreach (var (key, value) in effectCounters)
        {
            var systematicEffect =  key;
            var count = value;
            // With 50 non-control assays, 6 flagged gives 0.12 and sets the block flag, while 5
            // gives exactly 0.1 and does not.
            if (count / (double)normalSamplesCount > 0.1) // If over 10% assays fail add the global block systematic effects.
            {
                block.SystematicEffects |= systematicEffect;
            }
        }
        block.SystematicEffects = block.SystematicEffects.GetSystematicEffectsByBlockPriority();
        block.SystematicEffects = block.SystematicEffects.MarkAsPassedIfOk();
    }

    /// <summary>
    /// For assays the lot marks as CV assays, passes the NpxPcNorm values of the non-failed
    /// sample-control wells to IntraCV. This needs CalculateNpxPcNorm first; other assays keep
    /// their IntraCV unchanged.
    /// </summary>
    internal static void CalculateIntraCV(this BlockData block, RunUnitData runUnit, Lot lot)
    {
        SampleFilter intraCvFilter = runUnit.GetSampleFilterNoFailed(block, SampleType.SampleControl);
        foreach (var assay in block.GetNonControlAssays())
        {
            if (lot.IsCVAssay(assay.AssayName))
            {
                var npxList = assay.NpxPcNorm.Zip(intraCvFilter.Value, (npx, include) => (npx, include))
                    .Where(tuple => tuple.include)
                    .Select(tuple => tuple.npx)
                    .ToList();
                assay.IntraCV = new IntraCV(npxList);
            }
        }
    }

    /// <summary>
    /// Maps each of the ten pattern effects to its well-weight mask; Row, Column or any other value
    /// throws ExploreException.
    /// </summary>
    private static Dictionary<WellIndex, double> ToMask(SystematicEffects systematicEffect) 
    {
        return systematicEffect switch
        {
            SystematicEffects.ColumnGradient => Masks.ColumnGradientMask.Mask,
            SystematicEffects.RowGradient => Masks.RowGradientMask.Mask,
            SystematicEffects.DiagonalGradient1 => Masks.DiagonalGradientMask1.Mask,
            SystematicEffects.DiagonalGradient2 => Masks.DiagonalGradientMask2.Mask,
            SystematicEffects.DiagonalGradient3 => Masks.DiagonalGradientMask3.Mask,
            SystematicEffects.DiagonalGradient4 => Masks.DiagonalGradientMask4.Mask,
            SystematicEffects.AltColumnPattern => Masks.AltColPattern.Mask,
            SystematicEffects.FourColPattern1 => Masks.FourColPattern1.Mask,
            SystematicEffects.FourColPattern2 => Masks.FourColPattern2.Mask,
            SystematicEffects.FourColPattern3 => Masks.FourColPattern3.Mask,
            _ => throw new ExploreException($"No mask found to given enum {systematicEffect}")
        };
    }

    /// <summary>
    /// The normalized mask score must exceed this cutoff: 0.9 for column, row and
    /// alternating-column patterns, 0.85 for the diagonals and 0.8 for the four-column patterns.
    /// Any other value throws.
    /// </summary>
    private static double ToMaskingCutOff(SystematicEffects systematicEffect)
    {
        return systematicEffect switch
        {
            SystematicEffects.ColumnGradient => 0.9,
            SystematicEffects.RowGradient => 0.9,
            SystematicEffects.DiagonalGradient1 => 0.85,
            SystematicEffects.DiagonalGradient2 => 0.85,
            SystematicEffects.DiagonalGradient3 => 0.85,
            SystematicEffects.DiagonalGradient4 => 0.85,
            SystematicEffects.AltColumnPattern => 0.9,
            SystematicEffects.FourColPattern1 => 0.8,
            SystematicEffects.FourColPattern2 => 0.8,
            SystematicEffects.FourColPattern3 => 0.8,
            _ => throw new ExploreException($"Cutoff found for given enum {systematicEffect}")
        };
    }

    /// <summary>
    /// Multiplies each well's sign by the mask weight at its index and returns the effect when |sum
    /// of products| / sum of |products| exceeds the cutoff. The ratio lies between 0 and 1. Twenty
    /// wells with weight magnitude 1, nineteen agreeing and one opposed, give 18 / 20 = 0.9: this
    /// flags a diagonal but not a column gradient. Every well index must be a mask key, since the
    /// dictionary indexer is used.
    /// </summary>
    private static SystematicEffects CalculateMaskingCutoff
        (IEnumerable<(int, WellIndex)> stdNpx, SystematicEffects systematicEffect)
    {
        var npxMask = stdNpx.Select(x => x.Item1 * ToMask(systematicEffect)[x.Item2]).ToList();

        // If every product is zero the division gives NaN, and comparing NaN is false, so NA is
        // returned.
        return Math.Abs(npxMask.Sum()) / npxMask.Select(Math.Abs).Sum() > ToMaskingCutOff(systematicEffect)
            ? systematicEffect
            : SystematicEffects.NA;
    }
}
