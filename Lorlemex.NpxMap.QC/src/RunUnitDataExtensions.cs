/*
 * Runs the per-block QC and normalization steps for a run unit, reports one QC summary per block,
 * and turns systematic-effect flags into display strings. CalculateAndPerformQualityControl builds
 * its sample filters once for the whole run unit. It then passes each block through counts QC,
 * assay QC, extended NPX, systematic effects, PC and intensity normalization and intra-CV, in that
 * order. ToQualityControlSummary reads each block's QC statuses and uses Display to list its
 * systematic effects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC
{
    public static class RunUnitDataExtensions
    {
        internal static void CalculateAndPerformQualityControl(this RunUnitData runUnit, Lot lot, Func<LorlemexId, PlateControlLotFactor> lotFactorLookup)
        {
            // Sample types are collected from every sample in the run unit, not per block, and the
            // same list is handed to each block's counts check.
            var sampleTypes = runUnit.GetAllSamples().Select(sample => sample.SampleType).ToList();

            // Calculate and check count on samples
            var ncCountsFilter = runUnit.GetSampleFilter([SampleType.NegativeControl, SampleType.Empty]);
            var ncFilter = runUnit.GetSampleFilter(SampleType.NegativeControl);
            var pcFilter = runUnit.GetSampleFilter(SampleType.PlateControl);

            // PC and SC samples are pooled for the count check, just as NC and empty wells are
            // pooled above.
            var pcCountsFilter = runUnit.GetSampleFilter([SampleType.PlateControl, SampleType.SampleControl]);

            foreach (var block in runUnit.Blocks)
            {
                // Data QC
                block.PerformCountsQc(lot, sampleTypes, ncFilter, pcFilter, ncCountsFilter, pcCountsFilter);

                // This filter is rebuilt inside the loop because it takes the block as input, and
                // it is built only after that block's counts QC has run.
                var skipList = runUnit.GetSampleFilterNoFailed(block, SampleType.NegativeControl);
                block.PerformAssayQc(skipList);

                // Data transformation calculations
                block.CalculateExtNpx(runUnit.Info.Samples, lotFactorLookup);

                block.CalculateSystematicEffects(runUnit);

                block.CalculateNpxPcNorm(runUnit);

                block.CalculateNpxIntNorm(runUnit, lot);

                block.CalculateIntraCV(runUnit, lot);
            }
        }

        /// <summary>
        /// Lazily yields one summary per block, so nothing is computed until the result is
        /// enumerated, and each enumeration recomputes every count.
        /// </summary>
        public static IEnumerable<QualityControlSummary> ToQualityControlSummary(this RunUnitData runUnit)
        {
            var sampleFilter = runUnit.GetSampleFilter(SampleType.Sample);
            var pcFilter = runUnit.GetSampleFilter(SampleType.PlateControl);
            var ncFilter = runUnit.GetSampleFilter(SampleType.NegativeControl);
            var scFilter = runUnit.GetSampleFilter(SampleType.SampleControl);


            foreach (var block in runUnit.Blocks)
            {
                // The sample total comes from the run-unit-wide filter, so it is the same for
                // every block; only the failed, warned and passed counts vary by block.
                var totalSamples = sampleFilter.Count();
                var totalAssays = block.GetNonControlAssays(false).Count();
                // Counts the WARN entries across all of the block's assay warnings, and this
                // number is subtracted from the non-control assay total below.
                var warnedAssays = block.AssayQcWarns.Count(warn => warn == AssayQcWarn.WARN);
                // Passed datapoints are zero for a failed block, and otherwise PASS samples times
                // unwarned assays. For example, with 88 samples of which 80 PASS, 92 assays and 2
                // warned, PassedDatapoints is 80 × 90 = 7200 against TotalDatapoints of 88 × 92 =
                // 8096. Samples whose status is still OK are not counted as passed.
                yield return new QualityControlSummary()
                {
                    Id = runUnit.Info.Id,
                    PlateId = runUnit.Info.PlateId,
                    Panel = runUnit.Info.Panel.ToShortName(),
                    Block = block.Block.ToShortName(),
                    TotalSamples = totalSamples,
                    FailedSamples = block.GetFilteredSampleBlockQcStatus(sampleFilter).Count(status => status.IsFailed()),
                    WarnedSamples = block.GetFilteredSampleBlockQcStatus(sampleFilter).Count(status => status.HasWarning()),

                    TotalPlateControlSamples = pcFilter.Count(),
                    FailedPlateControlSamples =
                        block.GetFilteredSampleBlockQcStatus(pcFilter).Count(status => status.IsFailed()),

                    TotalNegativeControlSamples = ncFilter.Count(),
                    FailedNegativeControlSamples =
                        block.GetFilteredSampleBlockQcStatus(ncFilter).Count(status => status.IsFailed()),

                    TotalSampleControl = scFilter.Count(),
                    FailedSampleControl = block.GetFilteredSampleBlockQcStatus(scFilter).Count(status => status.IsFailed()),

                    TotalAssays = totalAssays,
                    WarnedAssays = warnedAssays,

                    BlockQC = block.IsFailed ? "FAIL" : "PASS",
                    BlockQcStatus = block.BlockQcStatus,
                    SystematicEffects = block.SystematicEffects.GetSystematicEffectsByBlockPriority().Display().ToList(),
                    BlockSystematicEffects = block.SystematicEffects,
                    Counts = runUnit.Info.Metadata.MatchedCounts,

                    TotalDatapoints = totalSamples * totalAssays,
                    PassedDatapoints = (block.IsFailed
                                           ? 0
                                           : block.GetFilteredSampleBlockQcStatus(sampleFilter)
                                               .Count(status => status == SampleBlockQcStatus.PASS)) *
                                       (totalAssays - warnedAssays)
                };
            }
        }

        // Extension method to transfrom a single value flag of [Flags] SystematicEffect to a list of flag values converted into their description string
        public static IEnumerable<String> Display(this SystematicEffects systematicEffects)
        {
            // PASS and OK each map to one fixed string; any other value is expanded into the
            // descriptions of its set flags.
            if (systematicEffects == SystematicEffects.PASS)
            {
                yield return "NONE";
            }
            else if (systematicEffects == SystematicEffects.OK)
            {
                yield return "N/A";
            }
            else
            {
                // Flags come out in Enum.GetValues order, ascending by value, and PASS and OK are
                // dropped even where HasFlag would report them as set.
                var selectedFlags = from x in Enum.GetValues<SystematicEffects>()
                                    where x != SystematicEffects.PASS && x != SystematicEffects.OK // Filter to exclude the unwanted values.
                                    where systematicEffects.HasFlag(x) // Filter to only include SystematicEffect flags.
                                    select x; // Return them.

                foreach (var flag in selectedFlags)
                {
                    yield return flag.GetEnumDescription();
                }
            }
        }
    }
}
