/*
 * Generates count records for every well of a plate in every block of a lot. Each well gets
 * records for the incubation, amplification and extension control assays and for each non-control
 * assay. A SampleId suffix chooses the outcome: Sample wells ending "_WARN" and control wells
 * ending "_FAIL" get counts whose control ratios fall on the failing side of the threshold, while
 * other wells get passing or flat counts. Before generating anything, the method checks that fewer
 * than half of the negative and plate controls are marked to fail.
 */
using System.Data;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

public static class IncCtrlRatioGenerator
{
    /// <summary>
    /// The threshold and margin are in log2 units; Delta pushes the generated ratios just past
    /// Threshold on whichever side is wanted.
    /// </summary>
    private const double Threshold = 3.5;
    private const double Delta = 0.01;

    internal static List<CountsRecord> GetCountsLowIncControlRatio(GenPlateLayout plateLayout, Lot lot)
    {
        var distinctBlocks = lot.DistinctBlocks();
        var sampleCountsRecords = new List<CountsRecord>();

        var nrOfSampleInPlate = plateLayout.Wells.Where(x => x.SampleType == SampleType.Sample).ToList();
        var nrOfSampleToFail = nrOfSampleInPlate.Count(x => x.SampleId.IsWarnedSample());

        if (nrOfSampleInPlate.Count < nrOfSampleToFail)
        {
            throw new Exception("To few samples of type Sample to simulate data for");
        }

        var nrOfControlsOfPassingTypeInPlate = plateLayout.Wells.Where(x => x.SampleType is SampleType.NegativeControl or SampleType.PlateControl).ToList();

        var nrOfControlsToFail =
            nrOfControlsOfPassingTypeInPlate.Count(x => x.SampleId.IsFailedSample());

        // (n + 1) / 2 in integer division is n/2 rounded up, so 5 controls allow at most 2
        // failures and 4 controls allow at most 1. SampleControl wells are not counted here.
        if (nrOfControlsToFail >= (nrOfControlsOfPassingTypeInPlate.Count + 1) / 2)
        {
            throw new Exception(
                $"Can't simulate {nrOfControlsToFail} failed controls with {nrOfControlsOfPassingTypeInPlate.Count} total controls");
        }

        // Because blocks form the outer loop, the output is grouped block by block, with every
        // well repeated in each block.
        foreach (var block in distinctBlocks)
        {
            foreach (var well in plateLayout.Wells)
            {
                var sampleIndex = plateLayout.IndexPlate.SampleIndex(well.WellIndex);
                switch (well.SampleType)
                {
                    case SampleType.Sample:
                        // Warned samples get failing ratios while passing samples get passing
                        // ones; in both cases the non-control assays get 1001.
                        if (well.SampleId.IsWarnedSample())
                        {
                            sampleCountsRecords.AddRange(AddSampleCounts(sampleIndex, lot, block,
                                GenerateFailedExtAndAmpCounts(1001, 0), 1001)); // return failed counts
                        }
                        else
                        {
                            sampleCountsRecords.AddRange(AddSampleCounts(sampleIndex, lot, block,
                                GeneratePassedExtAndAmpCounts(1001, 0), 1001)); // return passed counts
                        }

                        break;
                    case SampleType.NegativeControl:
                    case SampleType.PlateControl:
                    case SampleType.SampleControl:
                        if (!well.SampleId.IsFailedSample())
                        {
                            //passed QC
                            switch (well.SampleType)
                            {
                                case SampleType.NegativeControl:
                                    // A passing negative control's three control assays each get 2
                                    // to the power of the midpoint of their limits, times 600000,
                                    // and its non-control assays share what is left of the 600000
                                    // total.
                                    var incControlCountsForBlock = ControlCounts.CreateWithEqualCounts(
                                        lot.IncubationControl(block).GetPcAssayCtrlCounts(600_000),
                                        lot.ExtensionControl(block).GetPcAssayCtrlCounts(600_000),
                                        lot.AmplificationControl(block).GetPcAssayCtrlCounts(600_000));
                                    sampleCountsRecords.AddRange(
                                        AddSampleCountsPc(sampleIndex, lot, block, incControlCountsForBlock,
                                            600_000)); // return passed counts
                                    break;
                                case SampleType.PlateControl:
                                    // Passing plate controls pass null, so every assay, controls
                                    // included, gets a flat 1001.
                                    sampleCountsRecords.AddRange(AddSampleCounts(sampleIndex, lot, block,
                                        null, 1001)); // return passed counts
                                    break;
                                case SampleType.SampleControl:
                                    // Passing sample controls get passing control ratios, but
                                    // their non-control assays get 100 instead of 1001.
                                    sampleCountsRecords.AddRange(AddSampleCounts(sampleIndex, lot, block,
                                        GeneratePassedExtAndAmpCounts(1001, 0), 100)); // return passed counts
                                    break;
                            }

                            continue;
                        }

                        // Any of the three control types marked to fail gets the same failing
                        // ratios as a warned sample.
                        sampleCountsRecords.AddRange(AddSampleCounts(sampleIndex, lot, block,
                            GenerateFailedExtAndAmpCounts(1001, 0), 1001)); // return failed counts
                        break;
                    default:
                        sampleCountsRecords.AddRange(AddSampleCounts(sampleIndex, lot, block,
                            null, 1001));
                        break;
                }
            }
        }

        return sampleCountsRecords;
    }

    private static bool IsWarnedSample(this SampleId sampleId)
    {
        // A case-sensitive suffix test on the raw id value.
        return sampleId.Value.EndsWith("_WARN");
    }

    private static bool IsFailedSample(this SampleId sampleId)
    {
        return sampleId.Value.EndsWith("_FAIL");
    }

    private static ControlCounts GenerateFailedExtAndAmpCounts(int incCounts, double median)
    {
        // Throws when median is 3.5 or more.
        if (median >= Threshold)
            throw new Exception($"Unable to generate failed ext and amp counts when median is {Threshold} or greater");

        // With incCounts 1001 and median 0, ext is 1001 × 2^3.51, about 11403 after truncation.
        // The first amp is that divided by 2^3.49, about 1014, whose log2(inc/amp) near 0 is above
        // -3.5. So amp is recomputed as ext × 2^3.49, about 128118, which puts log2(inc/amp) near
        // -7.
        var extCounts = (int)(incCounts / Math.Pow(2, -Threshold - Delta + median));
        var ampCounts = (int)(extCounts / Math.Pow(2, Threshold - Delta + median));
        if (Math.Log2(incCounts / (double)ampCounts) - median > -Threshold)
        {
            ampCounts = (int)(extCounts / Math.Pow(2, -Threshold + Delta + median));
        }

        return new ControlCounts(incCounts, extCounts, ampCounts);
    }

    private static ControlCounts GeneratePassedExtAndAmpCounts(int incCounts, double median)
    {
        // With incCounts 1001 and median 0, ext is 1001 × 2^3.49, about 11246, and amp is that
        // divided by 2^3.51, about 987, just below inc.
        var extCounts = (int)(incCounts / Math.Pow(2, -Threshold + Delta + median));
        var ampCounts = (int)(extCounts / Math.Pow(2, Threshold + Delta + median));
        return new ControlCounts(incCounts, extCounts, ampCounts);
    }

    private static int GetPcAssayCtrlCounts(this ControlAssay assay, int sumCounts)
    {
        // The midpoint of the assay's limits is used as a log2 ratio. For example, limits -1 and 1
        // give a midpoint of 0, so the result is sumCounts unchanged, rounded away from zero.
        var median = (assay.UpperLimit.Value + assay.LowerLimit.Value) / 2d;

        return (int)Math.Round(Math.Pow(2d, median) * sumCounts, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Yields records lazily in incubation, amplification, extension order, then splits what is
    /// left of totalCounts among the non-control assays. Integer division throws
    /// DivideByZeroException when the block has no non-control assays, at the moment enumeration
    /// reaches that step.
    /// </summary>
    private static IEnumerable<CountsRecord> AddSampleCountsPc(string sampleIndex, Lot lot, Block block,
        ControlCounts controlCounts, int totalCounts)
    {
        yield return CreateRecord(sampleIndex, lot.IncubationControl(block),
            controlCounts.IncubationControlCounts);
        yield return CreateRecord(sampleIndex, lot.AmplificationControl(block),
            controlCounts.AmplificationControlCounts);
        yield return CreateRecord(sampleIndex, lot.ExtensionControl(block),
            controlCounts.ExtensionControlCounts);
        var remainingCounts = totalCounts - controlCounts.IncubationControlCounts -
                              controlCounts.ExtensionControlCounts - controlCounts.AmplificationControlCounts;
        var countsPerAssay = remainingCounts / lot.NonControlAssays(block).Count();
        var nonControlAssays = lot.NonControlAssays(block).ToList();
        for (var i = 0; i < nonControlAssays.Count; i++)
        {
            // The last assay takes the whole remainder: 100 counts over 3 assays gives 33, 33 and
            // 34.
            var counts = i == nonControlAssays.Count - 1 ? remainingCounts : countsPerAssay;
            remainingCounts = remainingCounts - countsPerAssay;
            yield return CreateRecord(sampleIndex, nonControlAssays[i], counts);
        }
    }

    /// <summary>
    /// A null controlCounts falls back to defaultCounts for all three control assays, and the
    /// non-control assays always get defaultCounts.
    /// </summary>
    private static IEnumerable<CountsRecord> AddSampleCounts(string sampleIndex, Lot lot, Block block,
        ControlCounts? controlCounts, int defaultCounts)
    {
        yield return CreateRecord(sampleIndex, lot.IncubationControl(block),
            controlCounts?.IncubationControlCounts ?? defaultCounts);
        yield return CreateRecord(sampleIndex, lot.AmplificationControl(block),
            controlCounts?.AmplificationControlCounts ?? defaultCounts);
        yield return CreateRecord(sampleIndex, lot.ExtensionControl(block),
            controlCounts?.ExtensionControlCounts ?? defaultCounts);
        foreach (var nonControlAssay in lot.NonControlAssays(block))
        {
            yield return CreateRecord(sampleIndex, nonControlAssay, defaultCounts);
        }
    }

    /// <summary>
    /// Builds one record from the sample index and the assay's forward and reverse barcode values,
    /// paired with the given count.
    /// </summary>
    private static CountsRecord CreateRecord(string sampleIndex, Assay assay, int counts)
    {
        return new CountsRecord
        {
            SampleIndex = sampleIndex,
            ForwardBarcode = assay.ForwardBarcode.Value,
            ReverseBarcode = assay.ReverseBarcode.Value,
            Count = counts
        };
    }
}
