/*
 * Builds synthetic sequencing counts, one record per sample index and assay barcode pair across
 * every block of a lot, and writes them as a semicolon-separated CSV. WriteCountRecords picks one
 * generator by GenerateCountType and passes it the plate layout, lot and shared Random. The
 * default path, GetCounts, reads QC flag tokens out of each well's sample id, derives a per-block
 * total and the three control counts from them, then spreads what is left across the non-control
 * assays. The other generators here write fixed patterns, mostly 10,000 for control assays and
 * 1,000 for non-control assays, and raise or lower chosen assays, wells or blocks. Each generator
 * here also appends a fixed count for every excluded or not-used assay, once per well.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using CsvHelper;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;
using System;
using System.IO;
using System.Linq;
using CsvHelper.Configuration;
using System.Collections.Generic;

namespace Lorlemex.NpxMap.Cli;

public static partial class CountsGenerator
{
    /// <summary>
    /// The whole record list is built in memory before the file is opened, so a null FilePath
    /// throws ArgumentException only after generation has run, and no file is touched.
    /// LowIncCtrlRatio and the three systematic-effect types ignore both random and addNoiseCV.
    /// </summary>
    public static void WriteCountRecords(this CountFile countFile, bool addNoiseCV, GenerateCountType generateCountType, Random random)
    {
        List<CountsRecord> countRecords;

        switch (generateCountType)
        {
            case GenerateCountType.DataWithAssayWarnings:
                countRecords = GetCountsDataWithAssayWarnings(countFile.PlateLayout, countFile.Lot, random);
                break;
            case GenerateCountType.BlockSystematicEffectDiffPrio:
                countRecords = GetCountsBlockSystematicEffectDiffPrio(countFile.PlateLayout, countFile.Lot);
                break;
            case GenerateCountType.BlockSystematicEffectSamePrio:
                countRecords = GetCountsBlockSystematicEffectSamePrio(countFile.PlateLayout, countFile.Lot);
                break;
            case GenerateCountType.SystematicEffectRow:
                countRecords = GetCountsSystematicEffectRow(countFile.PlateLayout, countFile.Lot);
                break;
            case GenerateCountType.SingleBlockFail:
                countRecords = GetCountsBlocksFail(countFile.PlateLayout, countFile.Lot, 1, random, addNoiseCV);
                break;
            case GenerateCountType.TwoBlockFail:
                countRecords = GetCountsBlocksFail(countFile.PlateLayout, countFile.Lot, 2, random, addNoiseCV);
                break;
            case GenerateCountType.LowIncCtrlRatio:
                countRecords = IncCtrlRatioGenerator.GetCountsLowIncControlRatio(countFile.PlateLayout, countFile.Lot);
                break;
            default:
                // Every type not matched above, including any enum member added later, lands here.
                // addNoise is passed as false, so on this path only the CV noise on non-control
                // assays can ever apply, and control counts stay exact.
                countRecords = GetCounts(countFile.PlateLayout, countFile.Lot, random, addNoiseCV, false);
                break;
        }

        using var writer = new StreamWriter(countFile.FilePath ?? throw new ArgumentException("Count file path was null"));
        // Invariant culture keeps number formatting the same whatever the machine's locale is.
        var config = new CsvConfiguration(CultureInfo.InvariantCulture) { Delimiter = ";" };

        // With leaveOpen false the CsvWriter owns the StreamWriter. Both using declarations
        // dispose in reverse order, so csvWriter flushes and closes the file when the method
        // returns.
        using var csvWriter = new CsvWriter(writer, config, leaveOpen: false);
        // The map has to be registered before WriteRecords so that the header and columns follow
        // CountsRecordMap rather than CountsRecord's own properties.
        csvWriter.Context.RegisterClassMap<CountsRecordMap>();
        csvWriter.WriteRecords(countRecords);
    }

    /// <summary>
    /// For each well, and for each block in DistinctBlocks order, this emits the non-control
    /// records first, then the incubation, amplification and extension controls. After the last
    /// block it adds the excluded and not-used assays of all blocks. Without noise, and outside the
    /// negative-control and empty-well override in GetNonControlAssayCounts, the records of one
    /// well and block add up to exactly that block's sumCounts.
    /// </summary>
    public static List<CountsRecord> GetCounts(GenPlateLayout plateLayout, Lot lot, Random random, bool addNoiseCV = false, bool addNoise = false)
    {
        // A layout with null Wells yields an empty list rather than throwing.
        var wells = plateLayout.Wells ?? new List<Well>();
        var indexPlate = plateLayout.IndexPlate;
        var blocks = lot.DistinctBlocks();
        var records = new List<CountsRecord>();

        foreach (var well in wells)
        {
            var sampleIndex = indexPlate.SampleIndex(well.WellIndex);
            // The sample id is parsed once per well. An id without exactly one or four QC tokens
            // throws here, before any record for that well exists.
            var sampleBlockQc = GetSampleBlockQcStatusEnum(well.SampleId, well.SampleType);

            foreach (var (block, blockIndex) in blocks.Select((b, i) => (b, i)))
            {
                // A single status applies to every block. With four statuses, block i uses the
                // i-th token in the order the tokens appear in the sample id.
                var statusEnum = sampleBlockQc.Count > 1 ? sampleBlockQc[blockIndex] : sampleBlockQc[0];

                // The controls are computed before the split because the non-control assays share
                // whatever sumCounts leaves after the three control counts are taken out.
                var sumCounts = GetSumCounts(statusEnum, well.SampleType);
                var incCounts = GetIncCounts(statusEnum, well.SampleType, block, lot, sumCounts);
                var ampCounts = GetAmpCounts(statusEnum, well.SampleType, block, lot, sumCounts);
                var extCounts = GetExtCounts(statusEnum, well.SampleType, block, lot, sumCounts);

                var numNonControlAssays = lot.NonControlAssays(block).Count();
                // numNonControlAssays is the divisor for the even split, so it must match the
                // enumeration used below for the counts to sum correctly.
                var assaysAndCounts = GetNonControlAssayCounts(sumCounts, incCounts, ampCounts, extCounts, numNonControlAssays, well, statusEnum);

                var nonControlAssays = lot.NonControlAssays(block);
                // Noise adds random.Next(1000), that is 0 to 999, to each record on its own. Once
                // noise applies, the block total no longer equals sumCounts.
                var shouldAddNoise = ShouldAddNoise(well.SampleType, false, addNoiseCV, addNoise);
                // The first NumberOfHighAssays assays, in lot order, get CountHigh. Take returns
                // every assay when the number exceeds the list, and Skip then returns none.
                nonControlAssays.Take(assaysAndCounts.NumberOfHighAssays).ToList().ForEach(assay =>
                {
                    records.Add(new CountsRecord
                    {
                        Count = shouldAddNoise ? assaysAndCounts.CountHigh + random.Next(1000) : assaysAndCounts.CountHigh,
                        ForwardBarcode = assay.ForwardBarcode.Value,
                        ReverseBarcode = assay.ReverseBarcode.Value,
                        SampleIndex = sampleIndex,
                    });
                });

                nonControlAssays.Skip(assaysAndCounts.NumberOfHighAssays).ToList().ForEach(assay =>
                {
                    records.Add(new CountsRecord
                    {
                        Count = shouldAddNoise ? assaysAndCounts.CountLow + random.Next(1000) : assaysAndCounts.CountLow,
                        ForwardBarcode = assay.ForwardBarcode.Value,
                        ReverseBarcode = assay.ReverseBarcode.Value,
                        SampleIndex = sampleIndex
                    });
                });

                // This is re-evaluated with isControlAssay set, and the one result is shared by
                // all three control records below.
                shouldAddNoise = ShouldAddNoise(well.SampleType, true, addNoiseCV, addNoise);
                records.Add(new CountsRecord
                {
                    Count = shouldAddNoise ? incCounts + random.Next(1000) : incCounts,
                    ForwardBarcode = lot.IncubationControl(block).ForwardBarcode.Value,
                    ReverseBarcode = lot.IncubationControl(block).ReverseBarcode.Value,
                    SampleIndex = sampleIndex,
                });

                records.Add(new CountsRecord
                {
                    Count = shouldAddNoise ? ampCounts + random.Next(1000) : ampCounts,
                    ForwardBarcode = lot.AmplificationControl(block).ForwardBarcode.Value,
                    ReverseBarcode = lot.AmplificationControl(block).ReverseBarcode.Value,
                    SampleIndex = sampleIndex
                });

                records.Add(new CountsRecord
                {
                    Count = shouldAddNoise ? extCounts + random.Next(1000) : extCounts,
                    ForwardBarcode = lot.ExtensionControl(block).ForwardBarcode.Value,
                    ReverseBarcode = lot.ExtensionControl(block).ReverseBarcode.Value,
                    SampleIndex = sampleIndex
                });
            }

            // This runs once per well, outside the block loop, and covers the excluded and
            // not-used assays of every block at once.
            records.AddRange(GenerateExcludedAndNotUsedAssayCounts(blocks, lot, sampleIndex));
        }

        return records;
    }

    /// <summary>
    /// The two switches are independent, and either one alone is enough to turn noise on for a
    /// record.
    /// </summary>
    private static bool ShouldAddNoise(SampleType sampleType, bool isControlAssay, bool addNoiseCV, bool addNoise)
    {
        var isSample = sampleType == SampleType.Sample;
        var isSampleOrSampleControl = sampleType is SampleType.Sample or SampleType.SampleControl;

        // CV noise applies only to non-control assays of samples and sample controls. Plain noise
        // applies only to control assays of samples.
        var cvNoiseApplies = addNoiseCV && isSampleOrSampleControl && !isControlAssay;
        var controlNoiseApplies = addNoise && isControlAssay && isSample;

        return cvNoiseApplies || controlNoiseApplies;
    }

    /// <summary>
    /// Each QC token in the sample id becomes one status. Its digits are cast straight to the flags
    /// enum, so one number can carry several flags bitwise. For example, an id holding qc12 and no
    /// other token yields a single status of value 12 that applies to every block.
    /// </summary>
    private static List<SampleBlockQcStatus> GetSampleBlockQcStatusEnum(SampleId sampleId, SampleType sampleType)
    {
        var reg = Regex();
        var qcStatuses = new List<SampleBlockQcStatus>();
        var qcStatusMatches = reg.Matches(sampleId.Value);
        foreach (Match match in qcStatusMatches)
        {
            // int.Parse sees only the digits the regex captured, so it fails only with
            // OverflowException on a number too large for int. Values are not checked against
            // defined enum members.
            var rawStatus = (SampleBlockQcStatus)int.Parse(match.Groups[1].Value);
            // Only plate controls are validated. Every other sample type accepts any combination
            // of flags.
            switch (sampleType)
            {
                case SampleType.PlateControl:
                    if (rawStatus.HasFlag(SampleBlockQcStatus.SampleControlPassInc))
                        throw new Exception($"{SampleBlockQcStatus.SampleControlPassInc} flag is invalid for plate control {sampleId}");
                    if (rawStatus.HasFlag(SampleBlockQcStatus.SampleControlPassAmp))
                        throw new Exception($"{SampleBlockQcStatus.SampleControlPassAmp} flag is invalid for plate control {sampleId}");
                    if (rawStatus.HasFlag(SampleBlockQcStatus.SampleControlPassExt))
                        throw new Exception($"{SampleBlockQcStatus.SampleControlPassExt} flag is invalid for plate control {sampleId}");
                    if (rawStatus.HasFlag(SampleBlockQcStatus.PlateControlOutOfBoundsLowInc) && rawStatus.HasFlag(SampleBlockQcStatus.PlateControlOutOfBoundsHighInc))
                        throw new Exception($"Mutually exclusive flags: {SampleBlockQcStatus.PlateControlOutOfBoundsLowInc}, {SampleBlockQcStatus.PlateControlOutOfBoundsHighInc} - {sampleId}");
                    if (rawStatus.HasFlag(SampleBlockQcStatus.PlateControlOutOfBoundsLowAmp) && rawStatus.HasFlag(SampleBlockQcStatus.PlateControlOutOfBoundsHighAmp))
                        throw new Exception($"Mutually exclusive flags: {SampleBlockQcStatus.PlateControlOutOfBoundsLowAmp}, {SampleBlockQcStatus.PlateControlOutOfBoundsHighAmp} - {sampleId}");
                    if (rawStatus.HasFlag(SampleBlockQcStatus.PlateControlOutOfBoundsLowExt) && rawStatus.HasFlag(SampleBlockQcStatus.PlateControlOutOfBoundsHighExt))
                        throw new Exception($"Mutually exclusive flags: {SampleBlockQcStatus.PlateControlOutOfBoundsLowExt}, {SampleBlockQcStatus.PlateControlOutOfBoundsHighExt} - {sampleId}");
                    break;
            }

            qcStatuses.Add(rawStatus);
        }

        // The count is checked after all matches are read, so an id with no token is rejected here
        // just as one with two, three or five tokens is.
        if (qcStatuses.Count != 1 && qcStatuses.Count != 4)
            throw new Exception($"Invalid number of QC flags. Expected 1 or 4, got {qcStatuses.Count}");

        return qcStatuses;
    }

    /// <summary>
    /// Gives the per-block total that the control counts and the non-control split are derived
    /// from. Plate controls get 3270 with PlateControlFail and 10,000,000 without it. All other
    /// types get 10,000 with SampleControlPassFlag and 10,001 without it.
    /// </summary>
    private static int GetSumCounts(SampleBlockQcStatus statusEnum, SampleType sampleType)
    {
        if (sampleType == SampleType.PlateControl)
        {
            return statusEnum.HasFlag(SampleBlockQcStatus.PlateControlFail) ? 3270 : 10000000;
        }

        return statusEnum.HasFlag(SampleBlockQcStatus.SampleControlPassFlag) ? 10000 : 10001;
    }

    /// <summary>
    /// Sample controls and empty wells read the InvalidNegativeControlPass flags, just as the
    /// non-fail branch for negative controls does. Samples read the SampleControl flags through
    /// GetSampleControlCounts. Any other sample type throws ExploreValidationException, which ends
    /// the whole GetCounts call.
    /// </summary>
    private static int GetIncCounts(SampleBlockQcStatus statusEnum, SampleType sampleType, Block block, Lot lot, int sumCounts)
    {
        return sampleType switch
        {
            SampleType.PlateControl => GetPlateControlCounts(block, lot, AssayType.IncubationControl, sumCounts, statusEnum),
            SampleType.NegativeControl => GetNegativeControlCounts(block, lot, AssayType.IncubationControl, sumCounts, statusEnum),
            SampleType.SampleControl => statusEnum.HasFlag(SampleBlockQcStatus.InvalidNegativeControlPassInc) ? 500 : 501,
            SampleType.Empty => statusEnum.HasFlag(SampleBlockQcStatus.InvalidNegativeControlPassInc) ? 500 : 501,
            SampleType.Sample => GetSampleControlCounts(statusEnum, AssayType.IncubationControl),
            _ => throw new ExploreValidationException($"Sampletype {sampleType} not accepted")
        };
    }

    /// <summary>
    /// This follows the same rules as GetIncCounts, but reads the amplification flags.
    /// </summary>
    private static int GetAmpCounts(SampleBlockQcStatus statusEnum, SampleType sampleType, Block block, Lot lot, int sumCounts)
    {
        return sampleType switch
        {
            SampleType.PlateControl => GetPlateControlCounts(block, lot, AssayType.AmplificationControl, sumCounts, statusEnum),
            SampleType.NegativeControl => GetNegativeControlCounts(block, lot, AssayType.AmplificationControl, sumCounts, statusEnum),
            SampleType.SampleControl => statusEnum.HasFlag(SampleBlockQcStatus.InvalidNegativeControlPassAmp) ? 500 : 501,
            SampleType.Empty => statusEnum.HasFlag(SampleBlockQcStatus.InvalidNegativeControlPassAmp) ? 500 : 501,
            SampleType.Sample => GetSampleControlCounts(statusEnum, AssayType.AmplificationControl),
            _ => throw new ExploreValidationException($"Sampletype {sampleType} not accepted")
        };
    }


    /// <summary>
    /// This is the same pattern again, but with the extension control constants of 1000 and 1001 in
    /// place of 500 and 501.
    /// </summary>
    private static int GetExtCounts(SampleBlockQcStatus statusEnum, SampleType sampleType, Block block, Lot lot, int sumCounts)
    {
        return sampleType switch
        {
            SampleType.PlateControl => GetPlateControlCounts(block, lot, AssayType.ExtensionControl, sumCounts, statusEnum),
            SampleType.NegativeControl => GetNegativeControlCounts(block, lot, AssayType.ExtensionControl, sumCounts, statusEnum),
            SampleType.SampleControl => statusEnum.HasFlag(SampleBlockQcStatus.InvalidNegativeControlPassExt) ? 1000 : 1001,
            SampleType.Empty => statusEnum.HasFlag(SampleBlockQcStatus.InvalidNegativeControlPassExt) ? 1000 : 1001,
            SampleType.Sample => GetSampleControlCounts(statusEnum, AssayType.ExtensionControl),
            _ => throw new ExploreValidationException($"Sampletype {sampleType} not accepted")
        };
    }

    /// <summary>
    /// Maps the control assay to the limit-count helper for the matching flag set. Any other assay
    /// type throws.
    /// </summary>
    private static int GetSampleControlCounts(SampleBlockQcStatus statusEnum, AssayType assayType)
    {
        return assayType switch
        {
            AssayType.IncubationControl => GetIncLimitCount(statusEnum),
            AssayType.AmplificationControl => GetAmpLimitCount(statusEnum),
            AssayType.ExtensionControl => GetExtLimitCount(statusEnum),
            _ => throw new ExploreValidationException($"Invalid assay type {assayType}"),
        };
    }

    /// <summary>
    /// The fail flag is tested first, so it wins when a status carries both the fail and the pass
    /// flag. The pass value and the fallback differ by exactly one.
    /// </summary>
    private static int GetIncLimitCount(SampleBlockQcStatus statusEnum)
    {
        if (statusEnum.HasFlag(SampleBlockQcStatus.SampleControlFailInc))
            return 150;

        if (statusEnum.HasFlag(SampleBlockQcStatus.SampleControlPassInc))
            return 500;

        return 501;
    }

    private static int GetAmpLimitCount(SampleBlockQcStatus statusEnum)
    {
        if (statusEnum.HasFlag(SampleBlockQcStatus.SampleControlFailAmp))
            return 150;

        if (statusEnum.HasFlag(SampleBlockQcStatus.SampleControlPassAmp))
            return 500;

        return 501;
    }

    /// <summary>
    /// Extension uses 1000 and 1001 where incubation and amplification use 500 and 501, and all
    /// three use 150 on fail.
    /// </summary>
    private static int GetExtLimitCount(SampleBlockQcStatus statusEnum)
    {
        if (statusEnum.HasFlag(SampleBlockQcStatus.SampleControlFailExt))
            return 150;

        if (statusEnum.HasFlag(SampleBlockQcStatus.SampleControlPassExt))
            return 1000;

        return 1001;
    }

    /// <summary>
    /// The lot's limits act as log2 of the control count's share of sumCounts, since each count is
    /// 2^limit × sumCounts. The method returns a count just above the upper limit, just below the
    /// lower limit, or between the two, as the flags ask. maximumCounts is a second bound that the
    /// result must stay at or under when the in-bounds flag is set, and must exceed when it is not.
    /// </summary>
    private static int GetPlateControlCounts(Block block, Lot lot, AssayType assayType, int sumCounts, SampleBlockQcStatus statusEnum)
    {
        // Despite its name, this holds whichever of the three control assays the switch selects.
        ControlAssay incubationControl;
        // This shifts a failing value 0.01 log2 units past the limit, so the count lands strictly
        // outside it and not on the boundary.
        const double FailOffSet = 0.01;

        SampleBlockQcStatus statusToMatch;
        SampleBlockQcStatus statusFailLowerLimit;
        SampleBlockQcStatus statusFailUpperLimit;

        double upperLimit;
        int countsHigh;
        int maximumCounts;

        switch (assayType)
        {
            case AssayType.IncubationControl:
                incubationControl = lot.IncubationControl(block);
                statusToMatch = SampleBlockQcStatus.PlateControlInBoundsInc;
                statusFailLowerLimit = SampleBlockQcStatus.PlateControlOutOfBoundsLowInc;
                statusFailUpperLimit = SampleBlockQcStatus.PlateControlOutOfBoundsHighInc;
                maximumCounts = 500;
                break;
            case AssayType.AmplificationControl:
                incubationControl = lot.AmplificationControl(block);
                statusToMatch = SampleBlockQcStatus.PlateControlInBoundsAmp;
                statusFailLowerLimit = SampleBlockQcStatus.PlateControlOutOfBoundsLowAmp;
                statusFailUpperLimit = SampleBlockQcStatus.PlateControlOutOfBoundsHighAmp;
                maximumCounts = 500;
                break;
            case AssayType.ExtensionControl:
                incubationControl = lot.ExtensionControl(block);
                statusToMatch = SampleBlockQcStatus.PlateControlInBoundsExt;
                statusFailLowerLimit = SampleBlockQcStatus.PlateControlOutOfBoundsLowExt;
                statusFailUpperLimit = SampleBlockQcStatus.PlateControlOutOfBoundsHighExt;
                maximumCounts = 1000;
                break;
            default:
                throw new Exception($"Invalid control assay {assayType}");
        }

        // The upper-limit fail is checked before the lower one. For plate controls, the validation
        // in GetSampleBlockQcStatusEnum already rules out both flags on the same assay.
        if (statusEnum.HasFlag(statusFailUpperLimit))
        {
            upperLimit = incubationControl.UpperLimit.Value + FailOffSet;
            // Ceiling keeps the rounded count above the limit. For example, an upper limit of −2
            // with sumCounts 3270 gives 2^−1.99 × 3270 ≈ 823.2, which rounds up to 824.
            countsHigh = (int)Math.Ceiling(Math.Pow(2, upperLimit) * sumCounts);

            // Unlike the low branch, a high count over the maximum cannot be clamped without
            // moving it back inside the limit, so this throws instead.
            if (statusEnum.HasFlag(statusToMatch) && (countsHigh > maximumCounts))
                throw new Exception($"Not Possible to have high deviate {assayType} and also have low control counts fail. Count: {countsHigh}. Status enum: {statusEnum}");

            return countsHigh;
        }

        if (statusEnum.HasFlag(statusFailLowerLimit))
        {
            var lowerLimit = incubationControl.LowerLimit.Value - FailOffSet;
            // Floor keeps the count below the limit. For example, a lower limit of −4 with
            // sumCounts 3270 gives 2^−4.01 × 3270 ≈ 202.96, which rounds down to 202.
            var countsLow = (int)Math.Floor(Math.Pow(2, lowerLimit) * sumCounts);

            // Zero results when 2^limit × sumCounts falls below 1. It is rejected rather than
            // returned.
            countsLow = countsLow != 0 ? countsLow : throw new Exception("Generated count was zero");

            // Lowering a count that is already below the lower limit keeps it failing, so clamping
            // is enough here.
            if (statusEnum.HasFlag(statusToMatch) && (countsLow > maximumCounts))
                countsLow = maximumCounts;

            return countsLow;
        }

        var upperLimitWithinBounds = incubationControl.LowerLimit.Value;
        var lowerLimitWithinBounds = incubationControl.LowerLimit.Value;
        // The within-bounds count uses the midpoint of the two limits on the log2 scale. For
        // example, limits of −4 and −2 give −3, and 2^−3 × 3270 = 408.75, which rounds to 409.
        upperLimit = (incubationControl.UpperLimit.Value + incubationControl.LowerLimit.Value) / 2d;
        countsHigh = (int)Math.Round(Math.Pow(2, upperLimit) * sumCounts, MidpointRounding.AwayFromZero);
        // These use Math.Round's default, which rounds midpoints to even, while the midpoint count
        // above rounds them away from zero.
        var countsHighWithinBounds = (int)Math.Round(Math.Pow(2, upperLimitWithinBounds) * sumCounts);
        var countsLowWithinBounds = (int)Math.Round(Math.Pow(2, lowerLimitWithinBounds) * sumCounts);

        // When the in-bounds flag is set and the midpoint count is over the maximum, the method
        // falls back to the count at the lower limit. It throws if that count is over the maximum
        // as well.
        if (statusEnum.HasFlag(statusToMatch) && countsHigh > maximumCounts)
        {
            if (countsHighWithinBounds > maximumCounts)
                throw new Exception($"Not Possible to have low control counts fail and still be within upper and lower limit for assay {assayType}. Lower limit count: {countsHighWithinBounds}. Status enum: {statusEnum}");

            return countsHighWithinBounds;
        }
        else if (statusEnum.HasFlag(statusToMatch))
        {
            return countsHigh;
        }

        // Without the in-bounds flag, the result has to exceed maximumCounts. With limits of −4
        // and −2 and sumCounts 3270, the midpoint gives 409 and the lower limit gives 2^−4 × 3270
        // = 204.375, which rounds to 204. Both are at or under 500, so this throws.
        if (countsHigh <= maximumCounts)
        {
            if (countsLowWithinBounds <= maximumCounts)
                throw new Exception($"Not possible {lot}, Status enum: {statusEnum}");

            return countsLowWithinBounds;
        }

        return countsHigh;
    }

    /// <summary>
    /// Under the fail flag, the three controls share sumCounts minus one count per non-control
    /// assay, and the incubation control takes the remainder. For example, 10,001 with 90 assays
    /// leaves 9911, which splits as 3303 remainder 2, giving incubation 3305 and the other two 3303
    /// each. The non-control residual is then exactly 90.
    /// </summary>
    private static int GetNegativeControlCounts(Block block, Lot lot, AssayType assayType, int sumCounts, SampleBlockQcStatus statusEnum)
    {
        if (statusEnum.HasFlag(SampleBlockQcStatus.InvalidNegativeControlFail))
        {
            var numNonControlAssays = lot.NonControlAssays(block).Count();
            var (countsPerAssay, remainder) = Math.DivRem(sumCounts - numNonControlAssays, 3);

            return assayType is AssayType.IncubationControl
                ? countsPerAssay + remainder
                : countsPerAssay;
        }
        else
        {
            // Without the fail flag, negative controls get the same pass and fallback constants as
            // sample controls and empty wells.
            return assayType switch
            {
                AssayType.IncubationControl => statusEnum.HasFlag(SampleBlockQcStatus.InvalidNegativeControlPassInc) ? 500 : 501,
                AssayType.AmplificationControl => statusEnum.HasFlag(SampleBlockQcStatus.InvalidNegativeControlPassAmp) ? 500 : 501,
                AssayType.ExtensionControl => statusEnum.HasFlag(SampleBlockQcStatus.InvalidNegativeControlPassExt) ? 1000 : 1001,
                _ => throw new ExploreValidationException($"Invalid assay type: {assayType}"),
            };
        }
    }

    /// <summary>
    /// Describes how a block's non-control residual is shared out: NumberOfHighAssays assays get
    /// CountHigh and NumberOfLowAssays assays get CountLow.
    /// </summary>
    public struct CountAndNumberOfAssays
    {
        public int CountHigh { get; set; }
        public int NumberOfHighAssays { get; set; }
        public int CountLow { get; set; }
        public int NumberOfLowAssays { get; set; }
    }

    /// <summary>
    /// Splits the residual evenly, so that high × count plus low × count equals the residual. For
    /// example, a residual of 8000 over 92 assays gives 86 remainder 88, so 88 assays get 87 and 4
    /// get 86, and 88 × 87 + 4 × 86 = 8000.
    /// </summary>
    private static CountAndNumberOfAssays GetNonControlAssayCounts(int countsPerBlock, int incCounts, int ampCounts, int extCounts, int numNonControlAssays, Well well, SampleBlockQcStatus statusEnum)
    {
        // The residual goes negative if the controls exceed countsPerBlock. C# division and % then
        // truncate toward zero, which gives negative values.
        var nonControlAssaySumCounts = countsPerBlock - incCounts - ampCounts - extCounts;
        // Despite its name, this holds the remainder, which is the number of assays that get one
        // extra count. Zero non-control assays make this throw DivideByZeroException.
        var lowNonControlAssayCounts = nonControlAssaySumCounts % numNonControlAssays;
        var lowNonControlAssayCount = (int)(nonControlAssaySumCounts / numNonControlAssays);
        var highNonControlAssayCount = lowNonControlAssayCount + 1;

        // The override depends only on the sample type and the pass flag. It applies whether or
        // not InvalidNegativeControlFail shaped the control counts.
        var shouldAddControlCounts = well.SampleType is SampleType.NegativeControl or SampleType.Empty;
        var shouldNotPassQC = !statusEnum.HasFlag(SampleBlockQcStatus.InvalidNegativeControlPassFlag);

        // For negative controls and empty wells without the pass flag, the even split is replaced:
        // the high count becomes the median of the three control counts, and a fixed 10 or 11
        // assays receive it.
        if (shouldAddControlCounts && shouldNotPassQC)
        {
            highNonControlAssayCount = (int)new List<Counts> { new(incCounts), new(ampCounts), new(extCounts) }.Median();
            // This replaces the remainder, so exactly 10 assays, or 11 when
            // InvalidPlateControlFailFlag is set, receive the high count. Any residual the even
            // split would have given is dropped.
            lowNonControlAssayCounts = statusEnum.HasFlag(SampleBlockQcStatus.InvalidPlateControlFailFlag) ? 11 : 10;
        }

        // After the override this turns negative when a block has fewer than 10 or 11 non-control
        // assays.
        var numberOfLowNonControlAssayCounts = numNonControlAssays - lowNonControlAssayCounts;

        return new CountAndNumberOfAssays
        {
            CountHigh = highNonControlAssayCount,
            NumberOfHighAssays = lowNonControlAssayCounts,
            CountLow = lowNonControlAssayCount,
            NumberOfLowAssays = numberOfLowNonControlAssayCounts
        };
    }

    /// <summary>
    /// Gives every excluded or not-used assay that is not in the Included category a fixed count of 2000.
    /// </summary>
    private static IEnumerable<CountsRecord> GenerateExcludedAndNotUsedAssayCounts(Block block, Lot lot, string sampleIndex)
    {
        // The count does not depend on the well, its sample type or its QC flags. The query is
        // deferred, so it runs when the caller enumerates it in AddRange.
        return lot.NonControlAssays(block, AssaySelection.AllWithCounts).Where(
            assay => assay.AssayCategory != AssayCategory.Included).Select(
                assay => new CountsRecord
                {
                    SampleIndex = sampleIndex,
                    ForwardBarcode = assay.ForwardBarcode.Value,
                    ReverseBarcode = assay.ReverseBarcode.Value,
                    Count = 2000
                }
            );
    }

    /// <summary>
    /// Concatenates the per-block results in the order the blocks are given.
    /// </summary>
    private static IEnumerable<CountsRecord> GenerateExcludedAndNotUsedAssayCounts(IEnumerable<Block> blocks, Lot lot, string sampleIndex)
    {
        return blocks.SelectMany(block => GenerateExcludedAndNotUsedAssayCounts(block, lot, sampleIndex));
    }

    /// <summary>
    /// Every well gets 10,000 for each control assay and 1,000 for each non-control assay.
    /// Negative-control wells are the exception: in each block, a random set of 1 to 10 non-control
    /// assays gets 11,000 and every other one gets 1. Records are built block by block and then
    /// sorted by sample index.
    /// </summary>
    public static List<CountsRecord> GetCountsDataWithAssayWarnings(GenPlateLayout plateLayout, Lot lot, Random random)
    {
        var wells = plateLayout.Wells;
        var indexPlate = plateLayout.IndexPlate;
        var blocks = lot.DistinctBlocks();

        var controlAssayCount = 10_000;

        var countsRecords = new List<CountsRecord>();

        foreach (var block in blocks)
        {
            var nonControlAssays = lot.NonControlAssays(block);
            var controlAssays = new List<ControlAssay>
            {
                lot.IncubationControl(block),
                lot.AmplificationControl(block),
                lot.ExtensionControl(block),
            };

            var incControl = lot.IncubationControl(block);
            var ampControl = lot.AmplificationControl(block);
            var extControl = lot.ExtensionControl(block);

            // A new set is drawn for each block and reused for every well in that block, so all
            // negative-control wells in a block have the same assays raised.
            var indexesModified = new HashSet<int>();

            // The upper bound is exclusive, so this draws 1 to 10.
            var numAssaysModified = random.Next(1, 11);
            var indexMax = nonControlAssays.Count() - 1;
            // Indexes come from 0 to indexMax − 1, because Next excludes its upper bound. The loop
            // keeps drawing until the set reaches the size drawn above, so it finishes for any
            // draw only when the block has at least 11 non-control assays.
            while (indexesModified.Count < numAssaysModified)
                indexesModified.Add(random.Next(0, indexMax));

            foreach (var well in wells)
            {
                var sampleIndex = indexPlate.SampleIndex(well.WellIndex);
                countsRecords.AddRange(controlAssays.Select(controlAssay =>
                    new CountsRecord
                    {
                        SampleIndex = sampleIndex,
                        ForwardBarcode = controlAssay.ForwardBarcode.Value,
                        ReverseBarcode = controlAssay.ReverseBarcode.Value,
                        Count = controlAssayCount
                    }
                ));

                foreach (var (assay, index) in nonControlAssays.Select((x, i) => (x, i)))
                {
                    var countHighLow = 1_000;
                    if (well.SampleType is SampleType.NegativeControl)
                    {
                        countHighLow = indexesModified.Contains(index)
                            ? controlAssayCount + 1_000 // InvalidNegativeControlFailFlag
                            : 1; // InvalidNegativeControlInBounds
                    }

                    countsRecords.Add(new CountsRecord
                    {
                        SampleIndex = sampleIndex,
                        ForwardBarcode = assay.ForwardBarcode.Value,
                        ReverseBarcode = assay.ReverseBarcode.Value,
                        Count = countHighLow
                    });
                }

                countsRecords.AddRange(GenerateExcludedAndNotUsedAssayCounts(block, lot, sampleIndex));
            }
        }

        // OrderBy is stable, so records that share a sample index keep their block order and assay
        // order.
        return countsRecords.OrderBy(x => x.ToCountsRow().SampleIndex.Value).ToList();
    }

    /// <summary>
    /// Control and non-control assays of all blocks are flattened into two lists, in block order.
    /// For every well, the first upperPercentileOfCount non-control assays take the well's count
    /// from SpecCountByWellIndex when the well index is a key there. All the others get 1,000, and
    /// the controls get 10,000.
    /// </summary>
    public static List<CountsRecord> GetCountsBlockSystematicEffectSamePrio(GenPlateLayout plateLayout, Lot lot)
    {
        var wells = plateLayout.Wells;
        var indexPlate = plateLayout.IndexPlate;
        var blocks = lot.DistinctBlocks();

        var countsRecords = new List<CountsRecord>();

        var controlAssays = new List<ControlAssay>();
        var nonControlAssays = new List<Assay>();

        foreach (var block in blocks)
        {
            controlAssays.Add(lot.IncubationControl(block));
            controlAssays.Add(lot.AmplificationControl(block));
            controlAssays.Add(lot.ExtensionControl(block));
            nonControlAssays.AddRange(lot.NonControlAssays(block));
        }

        // For example, 369 non-control assays give (369 + 3) × 0.11 = 40.92, which rounds up to 41
        // raised assays.
        var percentileOf = (nonControlAssays.Count + 3) * 0.11;
        var upperPercentileOfCount = Math.Ceiling(percentileOf);

        var specCountByWell = new SpecCountByWellIndex();

        var controlAssayCount = 10_000;

        foreach (var well in wells)
        {
            var sampleIndex = indexPlate.SampleIndex(well.WellIndex);

            controlAssays.ForEach(x =>
            {
                countsRecords.Add(new CountsRecord
                {
                    SampleIndex = sampleIndex,
                    ForwardBarcode = x.ForwardBarcode.Value,
                    ReverseBarcode = x.ReverseBarcode.Value,
                    Count = controlAssayCount
                });
            });

            var i = 0;
            foreach (var assay in nonControlAssays)
            {
                // i++ is the left operand of &&, so the counter advances for every assay, even
                // when the well is not in Dict.
                countsRecords.Add(new CountsRecord
                {
                    SampleIndex = sampleIndex,
                    ForwardBarcode = assay.ForwardBarcode.Value,
                    ReverseBarcode = assay.ReverseBarcode.Value,
                    Count = (i++ < upperPercentileOfCount && specCountByWell.Dict.TryGetValue(well.WellIndex, out int value)) ? value : 1_000
                });
            }

            countsRecords.AddRange(GenerateExcludedAndNotUsedAssayCounts(blocks, lot, sampleIndex));
        }

        return countsRecords;
    }

    /// <summary>
    /// Only the first ceiling(11%) of the flattened non-control assays depend on the well. For
    /// example, 369 assays give 40.59, which rounds up to 41. Their count comes from the well index
    /// modulo 12. Controls get 10,000 and the remaining assays get 1,000.
    /// </summary>
    public static List<CountsRecord> GetCountsBlockSystematicEffectDiffPrio(GenPlateLayout plateLayout, Lot lot)
    {
        var wells = plateLayout.Wells;
        var indexPlate = plateLayout.IndexPlate;
        var blocks = lot.DistinctBlocks();

        var countsRecords = new List<CountsRecord>();

        var controlAssays = new List<ControlAssay>();
        var nonControlAssays = new List<Assay>();

        foreach (var block in blocks)
        {
            controlAssays.Add(lot.IncubationControl(block));
            controlAssays.Add(lot.AmplificationControl(block));
            controlAssays.Add(lot.ExtensionControl(block));
            nonControlAssays.AddRange(lot.NonControlAssays(block));
        }

        var percentileOfCount = (int)Math.Ceiling(nonControlAssays.Count * 0.11);
        var controlAssayCount = 10_000;

        foreach (var well in wells)
        {
            var sampleIndex = indexPlate.SampleIndex(well.WellIndex);
            controlAssays.ForEach(x =>
            {
                countsRecords.Add(new CountsRecord
                {
                    SampleIndex = sampleIndex,
                    ForwardBarcode = x.ForwardBarcode.Value,
                    ReverseBarcode = x.ReverseBarcode.Value,
                    Count = controlAssayCount
                });
            });

            foreach (var (a, i) in nonControlAssays.Select((a, i) => (a, i)))
            {
                // The arms mix int and double, so the product is a double. Residues 1 to 4 give
                // 2000, 5 to 8 give 1000, and 0 and 9 to 11 give 700. For example, well index 13
                // has residue 1 and gets 2000.
                var count = i < percentileOfCount ? 1_000 * (well.WellIndex.Value % 12) switch
                {
                    > 0 and < 5 => 2,
                    >= 5 and < 9 => 1,
                    _ => 0.7
                } : 1_000;

                countsRecords.Add(new CountsRecord
                {
                    SampleIndex = sampleIndex,
                    ForwardBarcode = a.ForwardBarcode.Value,
                    ReverseBarcode = a.ReverseBarcode.Value,
                    Count = (int)count
                });
            }
            countsRecords.AddRange(GenerateExcludedAndNotUsedAssayCounts(blocks, lot, sampleIndex));
        }

        return countsRecords;
    }

    /// <summary>
    /// For wells whose index is below offset, the first ceiling((n + 3) × 0.11) flattened
    /// non-control assays get 1,000 × (well index + 1). For example, well index 3 gets 4000, and
    /// well index 0 gets 1000, the same as the default. All other assays get 1,000, and the
    /// controls get 10,000.
    /// </summary>
    public static List<CountsRecord> GetCountsSystematicEffectRow(GenPlateLayout plateLayout, Lot lot)
    {
        var wells = plateLayout.Wells;
        var indexPlate = plateLayout.IndexPlate;
        var blocks = lot.DistinctBlocks();

        var countsRecords = new List<CountsRecord>();

        var controlAssays = new List<ControlAssay>();
        var nonControlAssays = new List<Assay>();

        foreach (var block in blocks)
        {
            controlAssays.Add(lot.IncubationControl(block));
            controlAssays.Add(lot.AmplificationControl(block));
            controlAssays.Add(lot.ExtensionControl(block));
            nonControlAssays.AddRange(lot.NonControlAssays(block));
        }

        var percentileOf = (nonControlAssays.Count + 3) * 0.11;
        var upperPercentileOf = Math.Ceiling(percentileOf);
        // Well indexes from 9 up keep the flat 1,000 on every assay.
        var offset = 9;
        var controlAssayCount = 10_000;

        foreach (var well in wells)
        {
            var sampleIndex = indexPlate.SampleIndex(well.WellIndex);
            controlAssays.ForEach(x =>
            {
                countsRecords.Add(new CountsRecord
                {
                    SampleIndex = sampleIndex,
                    ForwardBarcode = x.ForwardBarcode.Value,
                    ReverseBarcode = x.ReverseBarcode.Value,
                    Count = controlAssayCount
                });
            });

            var i = 0;
            foreach (var assay in nonControlAssays)
            {
                countsRecords.Add(new CountsRecord
                {
                    SampleIndex = sampleIndex,
                    ForwardBarcode = assay.ForwardBarcode.Value,
                    ReverseBarcode = assay.ReverseBarcode.Value,
                    Count = ((i++ < upperPercentileOf && well.WellIndex.Value < offset) ? 1_000 * well.WellIndex.Value + 1_000 : 1_000)
                });
            }
            countsRecords.AddRange(GenerateExcludedAndNotUsedAssayCounts(blocks, lot, sampleIndex));
        }

        return countsRecords;
    }

    /// <summary>
    /// The first numBlocksFail blocks, in lot order, get control counts of 150 instead of 10,000.
    /// Non-control assays stay at 1000, plus CV noise for sample control wells.
    /// </summary>
    public static List<CountsRecord> GetCountsBlocksFail(GenPlateLayout plateLayout, Lot lot, int numBlocksFail, Random random, bool addNoiseCV = false)
    {
        var wells = plateLayout.Wells;
        var indexPlate = plateLayout.IndexPlate;
        var blocks = lot.DistinctBlocks();

        var countsRecords = new List<CountsRecord>();

        foreach (var (block, blockIndex) in blocks.Select((b, i) => (b, i)))
        {
            var controlAssayCount = blockIndex < numBlocksFail ? 150 : 10_000;

            foreach (var well in wells)
            {
                var sampleIndex = indexPlate.SampleIndex(well.WellIndex);
                var incControl = lot.IncubationControl(block);
                countsRecords.Add(new CountsRecord
                {
                    SampleIndex = sampleIndex,
                    ForwardBarcode = (incControl).ForwardBarcode.Value,
                    ReverseBarcode = (incControl).ReverseBarcode.Value,
                    Count = controlAssayCount,
                });

                var ampControl = lot.AmplificationControl(block);
                countsRecords.Add(new CountsRecord
                {
                    SampleIndex = sampleIndex,
                    ForwardBarcode = (ampControl).ForwardBarcode.Value,
                    ReverseBarcode = (ampControl).ReverseBarcode.Value,
                    Count = controlAssayCount,
                });

                var extControl = lot.ExtensionControl(block);
                countsRecords.Add(new CountsRecord
                {
                    SampleIndex = sampleIndex,
                    ForwardBarcode = (extControl).ForwardBarcode.Value,
                    ReverseBarcode = (extControl).ReverseBarcode.Value,
                    Count = controlAssayCount,
                });

                var nonControlAssays = lot.NonControlAssays(block);
                foreach (var assay in nonControlAssays)
                {
                    countsRecords.Add(new CountsRecord
                    {
                        SampleIndex = sampleIndex,
                        ForwardBarcode = (assay).ForwardBarcode.Value,
                        ReverseBarcode = (assay).ReverseBarcode.Value,
                        Count = 1_000 + ((addNoiseCV && well.SampleType is SampleType.SampleControl) ? random.Next(1_000) : 0)
                    });
                }

                // This adds the excluded and not-used assays of the current block, and it runs
                // once per block for each well.
                countsRecords.AddRange(GenerateExcludedAndNotUsedAssayCounts(block, lot, sampleIndex));
            }
        }

        return countsRecords;
    }

    /// <summary>
    /// Matches "qc" in any letter case followed by one or more digits, and captures the digits in
    /// group 1. Each match in a sample id becomes one QC status.
    /// </summary>
    [GeneratedRegex("[Qq][Cc](\\d+)")]
    private static partial Regex Regex();
}
