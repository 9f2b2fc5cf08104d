using CsvHelper;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;
using ParquetSharp;
using System.Diagnostics.CodeAnalysis;
using System.Formats.Tar;
using System.Runtime.CompilerServices;

namespace Lorlemex.NpxMap.Exports;

/// <summary>
/// Column writers for the Parquet export. Each writer emits one column of a row group,
/// with one value per data point (assays × filtered samples).
/// The sample filter of the context is applied so that filtered-out samples are excluded.
/// </summary>
public static partial class ParquetWriters
{
    /// <summary>
    /// Sample id (<c>string</c>) of each filtered sample.
    /// Expanded N×M (N assays × M samples).
    /// </summary>
    internal static void WriteSampleId(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // Rows are assay-major: the filtered sample list is repeated once per assay, so with 3
        // assays and samples A,B the column reads A,B,A,B,A,B. Every expanded column must follow
        // this same order or rows will not line up.
        using var columnWriter = writer.NextColumn().LogicalWriter<string>();
        // No EnsureSize check here; the length is assays × filtered samples and only matches
        // NumDatapoints if the context computed it the same way.
        columnWriter.WriteBatch(
            Enumerable.Repeat(runUnit.Info.GetFilteredSamples(context.SampleFilter)
                .Select(w => w.SampleId.ToString()), runUnit.GetAllAssays(true).Count()).SelectMany(w => w).ToArray()
            );
    }

    /// <summary>
    /// Sample type (<c>string</c>) of each filtered sample in SCREAMING_SNAKE_CASE.
    /// Expanded N×M (N assays × M samples).
    /// </summary>
    internal static void WriteSampleType(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // Same assay-major repetition as the sample id column, so row k holds sample k mod M.
        using var columnWriter = writer.NextColumn().LogicalWriter<string>();
        columnWriter.WriteBatch(
            Enumerable.Repeat(runUnit.Info.GetFilteredSamples(context.SampleFilter)
                .Select(w => w.SampleType.ToScreamingSnakeCase()), runUnit.GetAllAssays(true).Count()).SelectMany(w => w).ToArray()
            );
    }

    /// <summary>
    /// Well id (<c>string</c>) of each filtered sample.
    /// Expanded N×M (N assays × M samples).
    /// </summary>
    internal static void WriteWellId(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // Well ids repeat per assay in filtered-sample order, matching the sample id column row
        // for row.
        using var columnWriter = writer.NextColumn().LogicalWriter<string>();
        columnWriter.WriteBatch(
            Enumerable.Repeat(runUnit.Info.GetFilteredSamples(context.SampleFilter)
                .Select(w => w.WellIndex.WellId), runUnit.GetAllAssays(true).Count()).SelectMany(w => w).ToArray()
            );
    }

    /// <summary>
    /// Plate id (<c>string</c>), the external plate id of the run unit. Constant per run unit.
    /// </summary>
    internal static void WritePlateId(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // Constant columns are sized from NumDatapoints directly rather than from assays ×
        // samples, so they depend on the context count being correct.
        using var columnWriter = writer.NextColumn().LogicalWriter<string>();
        columnWriter.WriteBatch(Enumerable.Repeat(
            runUnit.Info.ExternalPlateId,
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// DarId (<c>string</c>). Constant per run unit.
    /// </summary>
    internal static void WriteDarId(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // DarId is the same key used to look up the lot and project statistics in other writers.
        using var columnWriter = writer.NextColumn().LogicalWriter<string>();
        columnWriter.WriteBatch(
            Enumerable.Repeat(runUnit.Info.DarId.ToString(), context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// LorlemexID (<c>string</c>) of each assay.
    /// Expanded N×M (N assays × M samples).
    /// </summary>
    internal static void WriteLorlemexId(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // Each assay id is repeated M times in a row (A1,A1,B1,B1 for 2 samples), which is the
        // outer-loop order of the sample columns.
        var lorlemexIds = new List<string>(context.NumDatapoints);
        // The filtered samples are recounted for every assay; the count must not change between
        // iterations.
        foreach (var assayData in runUnit.GetAllAssays(true))
            lorlemexIds.AddRange(Enumerable.Repeat(assayData.LorlemexId.Value, runUnit.Info.GetFilteredSamples(context.SampleFilter).Count()));

        // Throws if the assay × sample product differs from NumDatapoints, naming this writer
        // through CallerMemberName.
        lorlemexIds.EnsureSize(context.NumDatapoints);

        using var columnWriter = writer.NextColumn().LogicalWriter<string>();
        columnWriter.WriteBatch(lorlemexIds.ToArray());
    }

    /// <summary>
    /// UniProt id (<c>string</c>) of each assay.
    /// Expanded N×M (N assays × M samples).
    /// </summary>
    internal static void WriteUniprotId(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // Same assay-major expansion as the Lorlemex id column.
        var uniprotIds = new List<string>(context.NumDatapoints);
        foreach (var assayData in runUnit.GetAllAssays(true))
            uniprotIds.AddRange(Enumerable.Repeat(assayData.UniprotId.Value, runUnit.Info.GetFilteredSamples(context.SampleFilter).Count()));

        uniprotIds.EnsureSize(context.NumDatapoints);

        using var columnWriter = writer.NextColumn().LogicalWriter<string>();
        columnWriter.WriteBatch(uniprotIds.ToArray());
    }

    /// <summary>
    /// Assay name (<c>string</c>).
    /// Expanded N×M (N assays × M samples).
    /// </summary>
    internal static void WriteAssayName(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // Same assay-major expansion as the Lorlemex id column.
        var assayNames = new List<string>(context.NumDatapoints);
        foreach (var assayData in runUnit.GetAllAssays(true))
            assayNames.AddRange(Enumerable.Repeat(assayData.AssayName.Value, runUnit.Info.GetFilteredSamples(context.SampleFilter).Count()));

        assayNames.EnsureSize(context.NumDatapoints);

        using var columnWriter = writer.NextColumn().LogicalWriter<string>();
        columnWriter.WriteBatch(assayNames.ToArray());
    }

    /// <summary>
    /// Assay type (<c>string</c>) in its exported name.
    /// Expanded N×M (N assays × M samples).
    /// </summary>
    internal static void WriteAssayType(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // Same assay-major expansion as the Lorlemex id column.
        var assayTypes = new List<string>(context.NumDatapoints);
        foreach (var assayData in runUnit.GetAllAssays(true))
            assayTypes.AddRange(Enumerable.Repeat(assayData.AssayType.ToExportedName(), runUnit.Info.GetFilteredSamples(context.SampleFilter).Count()));

        assayTypes.EnsureSize(context.NumDatapoints);

        using var columnWriter = writer.NextColumn().LogicalWriter<string>();
        columnWriter.WriteBatch(assayTypes.ToArray());
    }

    /// <summary>
    /// Panel (<c>string</c>) in its exported name. Constant per run unit.
    /// </summary>
    internal static void WritePanel(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var columnWriter = writer.NextColumn().LogicalWriter<string>();
        columnWriter.WriteBatch(Enumerable.Repeat(
            runUnit.Info.Panel.ToExportedName(),
            context.NumDatapoints).ToArray());
    }

    #region Bimodal

    /// <summary>
    /// Block (<c>string</c>) in its exported name, repeated for every assay of the block and every filtered sample.
    /// </summary>
    internal static void WriteBlock(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // Walks blocks rather than the flat assay list, so the concatenation of block assays must
        // be in the same order as GetAllAssays(true) on the run unit for rows to align.
        var blocks = new List<string>(context.NumDatapoints);
        foreach (var block in runUnit.Blocks)
            blocks.AddRange(Enumerable.Repeat(block.Block.ToExportedName(), block.GetAllAssays(true).Count() * runUnit.Info.GetFilteredSamples(context.SampleFilter).Count()));

        blocks.EnsureSize(context.NumDatapoints);

        using var columnWriter = writer.NextColumn().LogicalWriter<string>();
        columnWriter.WriteBatch(blocks.ToArray());
    }

    #endregion

    /// <summary>
    /// Counts (<c>int32</c>). Read counts per data point; 0 for non-analyzed assays.
    /// </summary>
    internal static void WriteCounts(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // Analyzed assays take their filtered counts; others are padded with zeros so every assay
        // still fills M rows.
        var data = new List<int>(context.NumDatapoints);
        foreach (var assayData in runUnit.GetAllAssays(true))
            if (assayData.AssayCategory == AssayCategory.Included)
                data.AddRange(assayData.GetFilteredCounts(context.SampleFilter).Select(d => d.Value));
            else
                data.AddRange(Enumerable.Repeat(0, context.SampleFilter.Count())); // for non-analyzed boosters, no counts at this point. 

        data.EnsureSize(context.NumDatapoints);

        using var columnWriter = writer.NextColumn().LogicalWriter<int>();
        columnWriter.WriteBatch(data.ToArray());
    }

    /// <summary>
    /// NPX (<c>double</c>) per data point, computed with the lot and the project's normalization type; NaN for non-analyzed assays.
    /// </summary>
    internal static void WriteNpx(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // The lot is resolved from the run unit's DarId and passed into the NPX calculation
        // together with the project normalization type.
        var backingLot = context.PanelService.Lot(runUnit.Info.DarId);
        var data = new List<double>(context.NumDatapoints);
        foreach (var assayData in runUnit.GetAllAssays(true))
            if (assayData.AssayCategory == AssayCategory.Included)
                data.AddRange(assayData.GetFilteredNpx(context.SampleFilter, backingLot, context.ProjectMetadata.NormalizationType));
            else
                data.AddRange(Enumerable.Repeat(double.NaN, context.SampleFilter.Count())); // for non-analyzed boosters, no measurements at this point. 

        data.EnsureSize(context.NumDatapoints);

        using var columnWriter = writer.NextColumn().LogicalWriter<double>();
        columnWriter.WriteBatch(data.ToArray());
    }

    /// <summary>
    /// Normalization (<c>string</c>). Normalization type applied to each assay; <c>EXCLUDED</c> for non-analyzed assays.
    /// </summary>
    internal static void WriteNormalization(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // The lot is needed because the normalization type can differ per assay for the same
        // project setting.
        var backingLot = context.PanelService.Lot(runUnit.Info.DarId);
        var data = new List<string>(context.NumDatapoints);
        foreach (var assayData in runUnit.GetAllAssays(true))
            if (assayData.AssayCategory == AssayCategory.Included)
            {
                // Resolved per assay name, so assays in one run unit may export different
                // normalization labels.
                var normalizationType = context.ProjectMetadata.NormalizationType.GetNormalizationTypeForDataPoint(backingLot, assayData.AssayName);
                data.AddRange(Enumerable.Repeat(normalizationType.ToExportedName(), context.SampleFilter.Count()));
            }
            else
                data.AddRange(Enumerable.Repeat("EXCLUDED", context.SampleFilter.Count())); // for non-analyzed boosters, no measurements at this point.            

        data.EnsureSize(context.NumDatapoints);

        using var columnWriter = writer.NextColumn().LogicalWriter<string>();
        columnWriter.WriteBatch(data.ToArray());
    }

    /// <summary>
    /// Intra CV (<c>double</c>) of each assay; NaN when not available.
    /// Expanded N×M (N assays × M samples).
    /// </summary>
    internal static void WriteIntraCv(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // A missing IntraCV gives NaN for all M rows of that assay.
        var data = new List<double>(context.NumDatapoints);
        foreach (var assayData in runUnit.GetAllAssays(true))
            data.AddRange(Enumerable.Repeat(assayData.IntraCV?.Value ?? double.NaN, runUnit.Info.GetFilteredSamples(context.SampleFilter).Count()));

        data.EnsureSize(context.NumDatapoints);

        using var columnWriter = writer.NextColumn().LogicalWriter<double>();
        columnWriter.WriteBatch(data.ToArray());
    }

    /// <summary>
    /// Inter CV (<c>double</c>) of each assay from the project statistics of the lot, intensity- or PC-based
    /// depending on the project's normalization type; NaN when not available.
    /// </summary>
    internal static void WriteInterCv(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // Loops per block and then per assay so the order matches the flat assay order used by
        // other columns.
        var backingLot = context.PanelService.Lot(runUnit.Info.DarId);
        var data = new List<double>(context.NumDatapoints);
        foreach (var block in runUnit.Blocks)
        {
            foreach (var assayData in block.GetAllAssays(true))
            {
                // Stays NaN unless project statistics exist, contain this lot and contain this
                // assay.
                var interCv = double.NaN;
                // ProjectStatistics is optional; a null value skips the lookup and leaves NaN.
                if (context.ProjectStatistics != null
                    && context.ProjectStatistics.TryGetValue(runUnit.Info.DarId, out var lotStatistics)
                    && lotStatistics.AssayCVs.TryGetValue(assayData.LorlemexId, out var assayStatistics))
                    interCv = context.ProjectMetadata.NormalizationType == NormalizationType.Intensity ? assayStatistics.InterCVInt.Value : assayStatistics.InterCVPc.Value;

                data.AddRange(Enumerable.Repeat(
                    interCv,
                    runUnit.Info.GetFilteredSamples(context.SampleFilter).Count()));
            }
        }

        data.EnsureSize(context.NumDatapoints);

        using var columnWriter = writer.NextColumn().LogicalWriter<double>();
        columnWriter.WriteBatch(data.ToArray());
    }

    /// <summary>
    /// Sample block QC warning (<c>int32</c>) per sample per block; 0 for non-analyzed assays.
    /// </summary>
    internal static void WriteSampleBlockQcWarn(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // Shares the builder with WriteSampleQc so both columns use the same order and values.
        var data = GetSampleBlockQcWarns(runUnit, context.NumDatapoints, context.SampleFilter);

        data.EnsureSize(context.NumDatapoints);

        using var columnWriter = writer.NextColumn().LogicalWriter<int>();
        columnWriter.WriteBatch(data.ToArray());
    }

    /// <summary>
    /// Builds block-major, assay-major rows; each analyzed assay repeats its block's per-sample
    /// warnings in filtered-sample order.
    /// </summary>
    private static List<int> GetSampleBlockQcWarns(RunUnitData runUnit, int numDatapoints, SampleFilter sampleFilter)
    {
        var data = new List<int>(numDatapoints);
        foreach (var block in runUnit.Blocks)
            foreach (var assayData in block.GetAllAssays(true))
                if (assayData.AssayCategory == AssayCategory.Included)
                    data.AddRange(block.GetFilteredSampleBlockQcWarn(runUnit.Info.GetAllSamples().Select(x => x.SampleType), sampleFilter).Select(b => (int)b));
                else
                    data.AddRange(Enumerable.Repeat(0, sampleFilter.Count())); // for non-analyzed boosters, no measurements at this point.

        return data;
    }

    /// <summary>
    /// Sample block QC fail (<c>int32</c>) per sample per block; 0 for non-analyzed assays.
    /// </summary>
    internal static void WriteSampleBlockQcFail(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        var data = GetSampleBlockQcFails(runUnit, context.NumDatapoints, context.SampleFilter);

        data.EnsureSize(context.NumDatapoints);

        using var columnWriter = writer.NextColumn().LogicalWriter<int>();
        columnWriter.WriteBatch(data.ToArray());
    }

    /// <summary>
    /// Same layout as the warning builder; WriteSampleQc indexes these lists in parallel.
    /// </summary>
    private static List<int> GetSampleBlockQcFails(RunUnitData runUnit, int numDatapoints, SampleFilter sampleFilter)
    {
        var data = new List<int>(numDatapoints);
        foreach (var block in runUnit.Blocks)
            foreach (var assayData in block.GetAllAssays(true))
                if (assayData.AssayCategory == AssayCategory.Included)
                    data.AddRange(block.GetFilteredSampleBlockQcFail(sampleFilter).Select(b => (int)b));
                else
                    data.AddRange(Enumerable.Repeat(0, sampleFilter.Count())); // for non-analyzed boosters, no measurements at this point.

        return data;
    }

    /// <summary>
    /// Block QC status (<c>int32</c>) of the block of each assay; 0 for non-analyzed assays.
    /// </summary>
    internal static void WriteBlockQcFail(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        var data = GetBlockQcFails(runUnit, context.NumDatapoints, context.SampleFilter);

        data.EnsureSize(context.NumDatapoints);

        using var columnWriter = writer.NextColumn().LogicalWriter<int>();
        columnWriter.WriteBatch(data.ToArray());
    }

    /// <summary>
    /// The block status is constant over samples, so each analyzed assay gets M copies of it.
    /// </summary>
    private static List<int> GetBlockQcFails(RunUnitData runUnit, int numDatapoints, SampleFilter sampleFilter)
    {
        var data = new List<int>(numDatapoints);
        foreach (var blockData in runUnit.Blocks)
            foreach (var assayData in blockData.GetAllAssays(true))
                if (assayData.AssayCategory == AssayCategory.Included)
                    data.AddRange(Enumerable.Repeat((int)blockData.BlockQcStatus, sampleFilter.Count()));
                else
                    data.AddRange(Enumerable.Repeat(0, sampleFilter.Count())); // for non-analyzed boosters, no measurements at this point.

        return data;
    }

    /// <summary>
    /// Assay QC warning (<c>int32</c>) per assay; 0 for non-analyzed assays.
    /// </summary>
    internal static void WriteAssayQcWarn(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // AssayQcWarns is indexed by a per-block counter that only moves on analyzed assays, so it
        // holds one entry per analyzed assay in block order.
        var data = new List<int>(context.NumDatapoints);
        foreach (var block in runUnit.Blocks)
        {
            // Reset for each block because the warning list is per block.
            int i = 0;
            foreach (var assayData in block.GetAllAssays(true))
                if (assayData.AssayCategory == AssayCategory.Included)
                {
                    // Post-increment: the next analyzed assay reads the next entry; non-analyzed
                    // assays consume none.
                    data.AddRange(Enumerable.Repeat((int)block.AssayQcWarns[i++], context.SampleFilter.Count()));
                }
                else
                    data.AddRange(Enumerable.Repeat(0, context.SampleFilter.Count())); // for non-analyzed boosters, no measurements at this point.
        }

        data.EnsureSize(context.NumDatapoints);

        using var columnWriter = writer.NextColumn().LogicalWriter<int>();
        columnWriter.WriteBatch(data.ToArray());
    }

    /// <summary>
    /// Assay QC (<c>string</c>), the assay QC warning as text; <c>PASS</c> for non-analyzed assays.
    /// </summary>
    internal static void WriteAssayQc(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        var data = new List<string>(context.NumDatapoints);
        foreach (var block in runUnit.Blocks)
        {
            // Same per-block counter as the warning column so the text and numeric columns agree.
            int i = 0;
            foreach (var assayData in block.GetAllAssays(true))
                if (assayData.AssayCategory == AssayCategory.Included)
                    data.AddRange(Enumerable.Repeat(block.AssayQcWarns[i++].ToString(), context.SampleFilter.Count()));
                else
                    data.AddRange(Enumerable.Repeat(AssayQcWarn.PASS.ToString(), context.SampleFilter.Count())); // for non-analyzed boosters, no measurements at this point.
        }

        data.EnsureSize(context.NumDatapoints);

        using var columnWriter = writer.NextColumn().LogicalWriter<string>();
        columnWriter.WriteBatch(data.ToArray());
    }

    /// <summary>
    /// Sample QC (<c>string</c>). Composite QC label per data point, derived from the sample block QC warning,
    /// the sample block QC fail and the block QC status.
    /// </summary>
    internal static void WriteSampleQc(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // The three lists are built with identical loops, so index i refers to the same data point
        // in each.
        var sampleBlockQcWarns = GetSampleBlockQcWarns(runUnit, context.NumDatapoints, context.SampleFilter);
        var sampleBlockQcFails = GetSampleBlockQcFails(runUnit, context.NumDatapoints, context.SampleFilter);
        var blockQcFails = GetBlockQcFails(runUnit, context.NumDatapoints, context.SampleFilter);

        var data = new List<string>(context.NumDatapoints);

        // Reads index i in all three lists; a list shorter than NumDatapoints throws here, before
        // EnsureSize runs.
        for (int i = 0; i < context.NumDatapoints; i++)
            data.Add(WriterHelpers.GetSampleQC((SampleBlockQcWarn)sampleBlockQcWarns[i], (SampleBlockQcFail)sampleBlockQcFails[i], (BlockQCStatus)blockQcFails[i]));

        data.EnsureSize(context.NumDatapoints);

        using var columnWriter = writer.NextColumn().LogicalWriter<string>();
        columnWriter.WriteBatch(data.ToArray());
    }
}
