using CsvHelper;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;
using ParquetSharp;
using System.Diagnostics.CodeAnalysis;
using System.Formats.Tar;
using System.Runtime.CompilerServices;

namespace Lorlemex.NpxMap.Exports;

/// <summary>
/// Intermediate NPX values, systematic effects, sample block QC status and calculation metadata columns.
/// </summary>
public static partial class ParquetWriters
{
    /// <summary>
    /// PC-normalized NPX (<c>double</c>); NaN for non-analyzed assays.
    /// Expanded N×M.
    /// </summary>
    internal static void WritePcNormalizedNpx(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // Analyzed assays take their filtered PC NPX values; others are padded with NaN.
        var data = new List<double>(context.NumDatapoints);
        foreach (var assayData in runUnit.GetAllAssays(true))
            if (assayData.AssayCategory == AssayCategory.Included)
                data.AddRange(assayData.GetFilteredPcNpx(context.SampleFilter).Select(d => d.Value));
            else
                data.AddRange(Enumerable.Repeat(double.NaN, context.SampleFilter.Count())); // for non-analyzed boosters, no measurements at this point.

        data.EnsureSize(context.NumDatapoints);

        using var writer1 = writer.NextColumn().LogicalWriter<double>();
        writer1.WriteBatch(data.ToArray());
    }

    /// <summary>
    /// Intensity-normalized NPX (<c>double</c>); NaN for non-analyzed assays.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteIntensityNormalizedNpx(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        var data = new List<double>(context.NumDatapoints);
        foreach (var assayData in runUnit.GetAllAssays(true))
            if (assayData.AssayCategory == AssayCategory.Included)
                data.AddRange(assayData.GetFilteredIntNpx(context.SampleFilter).Select(d => d.Value));
            else
                data.AddRange(Enumerable.Repeat(double.NaN, context.SampleFilter.Count())); // for non-analyzed boosters, no measurements at this point.

        data.EnsureSize(context.NumDatapoints);

        using var writer1 = writer.NextColumn().LogicalWriter<double>();
        writer1.WriteBatch(data.ToArray());
    }

    /// <summary>
    /// Assay systematic effects (<c>int32</c>) per assay; 0 for non-analyzed assays.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteAssaySystematicEffect(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // Assay-level effect flags are repeated for every retained sample.
        var data = new List<int>(context.NumDatapoints);

        foreach (var assayData in runUnit.GetAllAssays(true))
            if (assayData.AssayCategory == AssayCategory.Included)
                data.AddRange(Enumerable.Repeat((int)assayData.SystematicEffects, context.SampleFilter.Count()));
            else
                data.AddRange(Enumerable.Repeat((int)0, context.SampleFilter.Count())); // for non-analyzed boosters, no measurements at this point. 
        
        data.EnsureSize(context.NumDatapoints);

        using var writer1 = writer.NextColumn().LogicalWriter<int>();
        writer1.WriteBatch(data.ToArray());
    }
    
    /// <summary>
    /// Block systematic effects (<c>int32</c>) of the block of each assay; 0 for non-analyzed assays.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteBlockSystematicEffect(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // Block-level effects are copied onto each analyzed assay in the block.
        var data = new List<int>(context.NumDatapoints);
        foreach (var block in runUnit.Blocks)
            foreach (var assayData in block.GetAllAssays(true))
                if (assayData.AssayCategory == AssayCategory.Included)
                    data.AddRange(Enumerable.Repeat((int)block.SystematicEffects, context.SampleFilter.Count()));
                else
                    data.AddRange(Enumerable.Repeat((int)0, context.SampleFilter.Count())); // for non-analyzed boosters, no measurements at this point.

        data.EnsureSize(context.NumDatapoints);

        using var writer1 = writer.NextColumn().LogicalWriter<int>();
        writer1.WriteBatch(data.ToArray());
    }

    /// <summary>
    /// Sample block QC status (<c>int32</c>) per sample per block; 0 for non-analyzed assays.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteSampleBlockQcStatus(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // Per-sample block status is written for every analyzed assay, giving M values each.
        var data = new List<int>(context.NumDatapoints);
        foreach (var block in runUnit.Blocks)
            foreach (var assayData in block.GetAllAssays(true))
                if (assayData.AssayCategory == AssayCategory.Included)
                    data.AddRange(block.GetFilteredSampleBlockQcStatus(context.SampleFilter).Select(b => (int)b));
                else
                    data.AddRange(Enumerable.Repeat((int)0, context.SampleFilter.Count())); // for non-analyzed boosters, no measurements at this point.

        data.EnsureSize(context.NumDatapoints);

        using var writer1 = writer.NextColumn().LogicalWriter<int>();
        writer1.WriteBatch(data.ToArray());
    }

    /// <summary>
    /// ExtNpx (<c>double</c>). NaN for the whole block when its QC status is above <see cref="BlockQCStatus.PASS"/>,
    /// and per sample when the sample block QC failed, the sample is a negative control or the assay is not analyzed.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteExtNpx(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        var data = new List<double>(context.NumDatapoints);
        foreach (var block in runUnit.Blocks)
        {
            // Statuses above PASS blank every row of the block; PASS itself still exports
            // values.
            if (block.BlockQcStatus > BlockQCStatus.PASS)
                data.AddRange(Enumerable.Repeat(double.NaN, block.GetAllAssays(true).Count() * runUnit.Info.GetFilteredSamples(context.SampleFilter).Count())); // all NaN if the block failed.
            else
                foreach (var assayData in block.GetAllAssays(true))
                    if (assayData.AssayCategory == AssayCategory.Included)
                        // NaN if sample block qc failed or the sample is a negative control
                        data.AddRange(
                            assayData.GetExtNpx
                            .Zip(block.SampleBlockQcStatus, runUnit.GetAllSamples())   // (value, SampleBlockQcStatus, Well)
                            .Zip(context.SampleFilter.Value, (x, retained) => (Value: x.First, Failed: x.Second.IsFailed(), SampleType: x.Third.SampleType, Retained: retained))
                            .Where(x => x.Retained) // sample filtering
                            .Select(x => x.Failed || x.SampleType == SampleType.NegativeControl ? double.NaN : x.Value.Value));
                    else
                        data.AddRange(Enumerable.Repeat(double.NaN, runUnit.Info.GetFilteredSamples(context.SampleFilter).Count())); // for non-analyzed boosters, no measurements at this point.
        }

        data.EnsureSize(context.NumDatapoints);

        using var writer1 = writer.NextColumn().LogicalWriter<double>();
        writer1.WriteBatch(data.ToArray());
    }

    /// <summary>
    /// Ext value without QC (<c>double</c>); NaN for non-analyzed assays.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteNoQcExtValue(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        var data = new List<double>(context.NumDatapoints);
        foreach (var assayData in runUnit.GetAllAssays(true))
            if(assayData.AssayCategory == AssayCategory.Included)
                data.AddRange(assayData.GetFilteredNoQcExtValues(context.SampleFilter, runUnit.GetAllSamples().Select(x => x.SampleType).ToList()));
            else
                data.AddRange(Enumerable.Repeat(double.NaN, runUnit.Info.GetFilteredSamples(context.SampleFilter).Count())); // for non-analyzed boosters, no measurements at this point.
        
        data.EnsureSize(context.NumDatapoints);

        using var writer1 = writer.NextColumn().LogicalWriter<double>();
        writer1.WriteBatch(data.ToArray());
    }

    /// <summary> 
    /// PC-normalized value without QC (<c>double</c>); all NaN when no plate control is among the filtered samples.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteNoQcPcNormalizedValue(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        var data = new List<double>(context.NumDatapoints);

        // If there are no filtered plate control samples on the plate, no normalization has been performed
        if (runUnit.Info.GetFilteredSamples(context.SampleFilter).All(x => x.SampleType != SampleType.PlateControl))
            data.AddRange(Enumerable.Repeat(double.NaN, context.NumDatapoints));
        else
            foreach (var assayData in runUnit.GetAllAssays(true))
                data.AddRange(assayData.GetFilteredNoQcPcNorm(runUnit, context.SampleFilter));

        data.EnsureSize(context.NumDatapoints);

        using var writer1 = writer.NextColumn().LogicalWriter<double>();
        writer1.WriteBatch(data.ToArray());
    }
    
    /// <summary> 
    /// Intensity-normalized value without QC (<c>double</c>); all NaN when no sample control is among the filtered samples.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteNoQcIntensityNormalizeValue(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        var data = new List<double>(context.NumDatapoints);

        // If there are no filtered sample control samples, no normalization has been performed
        if (runUnit.Info.GetFilteredSamples(context.SampleFilter).All(x => x.SampleType != SampleType.SampleControl))
            data.AddRange(Enumerable.Repeat(double.NaN, context.NumDatapoints));
        else
            foreach (var blockData in runUnit.Blocks)
            {
                // Looked up per block, but the DarId does not change between blocks, so the result
                // is the same each time.
                var backingLot = context.PanelService.Lot(runUnit.Info.DarId);
                foreach (var assayData in blockData.GetAllAssays(true))
                    data.AddRange(assayData.GetFilteredNoQcIntNorm(runUnit, backingLot ,context.SampleFilter));
            }

        data.EnsureSize(context.NumDatapoints);

        using var writer1 = writer.NextColumn().LogicalWriter<double>();
        writer1.WriteBatch(data.ToArray());
    }

    /// <summary>
    /// D6768 version (<c>int32</c>), the calculation specification version.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteD6768Version(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<int>();
        // Integer spec version repeated for every data point.
        c.WriteBatch(Enumerable.Repeat(runUnit.Info.Version.CalculationSpec,context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Pre-processing data format (<c>string</c>); <c>Unknown</c> when not set.
    /// Expanded N×M.
    /// </summary>
    internal static void WritePreProcessingDataFormat(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // Whitespace-only is treated the same as null or empty.
        var format = string.IsNullOrWhiteSpace(runUnit.Info.Metadata.PreProcessingDataFormat) ? "Unknown" : runUnit.Info.Metadata.PreProcessingDataFormat;
        using var c = writer.NextColumn().LogicalWriter<string>();
        c.WriteBatch(Enumerable.Repeat(format,context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Pre-processing method (<c>int32</c>).
    /// Expanded N×M.
    /// </summary>
    internal static void WritePreProcessingMethod(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<int>();
        c.WriteBatch(Enumerable.Repeat(runUnit.Info.Metadata.PreProcessingMethod,context.NumDatapoints).ToArray());
    }
}
