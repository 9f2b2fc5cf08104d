using CsvHelper;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;
using ParquetSharp;
using System.Diagnostics.CodeAnalysis;
using System.Formats.Tar;
using System.Runtime.CompilerServices;

namespace Lorlemex.NpxMap.Exports;

/// <summary>
/// Run unit metadata columns and per-sample plate columns.
/// </summary>
public static partial class ParquetWriters
{
    /// <summary>
    /// Software version (<c>string</c>).
    /// Expanded N×M.
    /// </summary>
    internal static void WriteSoftwareVersion(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // Run unit metadata is the same for every data point, so each value is repeated
        // NumDatapoints times.
        using var c = writer.NextColumn().LogicalWriter<string>();
        c.WriteBatch(Enumerable.Repeat(runUnit.Info.Version.SoftwareInformation.Version.ToString(),
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Software name (<c>string</c>), sanitized.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteSoftwareName(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<string>();
        c.WriteBatch(Enumerable.Repeat(runUnit.Info.Version.SoftwareInformation.SanitizedSoftwareName,
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Panel data archive version (<c>string</c>), the reference values version.
    /// Expanded N×M.
    /// </summary>
    internal static void WritePanelDataArchiveVersion(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<string>();
        c.WriteBatch(Enumerable.Repeat(runUnit.Info.Version.ReferenceValues.ToString(),
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Run id (<c>string</c>).
    /// Expanded N×M.
    /// </summary>
    internal static void WriteRunId(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<string>();
        c.WriteBatch(Enumerable.Repeat(runUnit.Info.Metadata.RunId,
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Run unit id (<c>string</c>).
    /// Expanded N×M.
    /// </summary>
    internal static void WriteRunUnitId(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<string>();
        c.WriteBatch(Enumerable.Repeat(runUnit.Info.Id.ToString(),
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Experiment name (<c>string</c>); empty when not set.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteExperimentName(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<string>();
        // A null experiment name becomes an empty string, while a null run identifier becomes NA.
        c.WriteBatch(Enumerable.Repeat((runUnit.Info.Metadata.ExperimentName ?? ""),
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Run identifier (<c>string</c>); <c>NA</c> when not set.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteRunIdentifier(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<string>();
        c.WriteBatch(Enumerable.Repeat((runUnit.Info.Metadata.RunIdentifier ?? "NA"),
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Instrument id (<c>string</c>).
    /// Expanded N×M.
    /// </summary>
    internal static void WriteInstrumentId(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<string>();
        c.WriteBatch(Enumerable.Repeat(runUnit.Info.Metadata.InstrumentId,
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Instrument type (<c>string</c>), the description of the instrument type; <c>NA</c> when not set.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteInstrumentType(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // A null instrument type becomes NA; otherwise the enum description is written, not the
        // enum name.
        var data = runUnit.Info.Metadata.InstrumentType?.GetEnumDescription() ?? "NA";
        using var c = writer.NextColumn().LogicalWriter<string>();
        c.WriteBatch(Enumerable.Repeat(data, context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Library number (<c>int32</c>).
    /// Expanded N×M.
    /// </summary>
    internal static void WriteLibraryNumber(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<int>();
        c.WriteBatch(Enumerable.Repeat(runUnit.Info.Metadata.LibraryNumber,
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Index plate (<c>string</c>), the short name of the index plate.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteIndexPlate(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<string>();
        c.WriteBatch(Enumerable.Repeat(runUnit.Info.Metadata.IndexPlate.Name.ToShortName(),
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Sample index version (<c>int32</c>), the index list version of the index plate.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteSampleIndexVersion(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<int>();
        // Reads .Value directly, so it assumes the index list version is always present.
        c.WriteBatch(Enumerable.Repeat(runUnit.Info.Metadata.IndexPlate.GetIndexListVersion().Value,
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Matched counts (<c>int64</c>).
    /// Expanded N×M.
    /// </summary>
    internal static void WriteMatchedCounts(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<long>();
        // int64 because matched counts and reads can exceed the int32 range used for per-point
        // counts.
        c.WriteBatch(Enumerable.Repeat(runUnit.Info.Metadata.MatchedCounts,
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Reads (<c>int64</c>).
    /// Expanded N×M.
    /// </summary>
    internal static void WriteReads(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<long>();
        c.WriteBatch(Enumerable.Repeat(runUnit.Info.Metadata.Reads,
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Estimated panel (<c>string</c>).
    /// Expanded N×M.
    /// </summary>
    internal static void WriteEstimatedPanel(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<string>();
        c.WriteBatch(Enumerable.Repeat(runUnit.Info.Metadata.EstimatedPanel.Value,
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Included (<c>boolean</c>), whether the run unit is included.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteIncluded(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<bool>();
        c.WriteBatch(Enumerable.Repeat(runUnit.Info.Included,
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Pre-processing run timestamp (<c>timestamp</c>).
    /// Expanded N×M.
    /// </summary>
    internal static void WritePreProcessingRunTimestamp(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<DateTime>();
        // DateTime is written as a Parquet timestamp; its Kind is not changed here.
        c.WriteBatch(Enumerable.Repeat(runUnit.Info.Metadata.PreProcessingRunTimestamp,
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Pre-processing software name (<c>string</c>).
    /// Expanded N×M.
    /// </summary>
    internal static void WritePreProcessingSoftware(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<string>();
        c.WriteBatch(Enumerable.Repeat(runUnit.Info.Metadata.PreProcessingSoftware.Name,
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Pre-processing software version (<c>string</c>).
    /// Expanded N×M.
    /// </summary>
    internal static void WritePreProcessingVersion(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<string>();
        c.WriteBatch(Enumerable.Repeat(runUnit.Info.Metadata.PreProcessingSoftware.Version,
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Assay category (<c>int32</c>) of each assay.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteAssayCategory(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // The enum is written as its integer value, so renumbering AssayCategory changes the
        // exported data.
        var data = new List<int>(context.NumDatapoints);
        foreach (var assayData in runUnit.GetAllAssays(true))
        {
            var val = (int)assayData.AssayCategory;
            data.AddRange(Enumerable.Repeat(val, runUnit.Info.GetFilteredSamples(context.SampleFilter).Count()));
        }

        data.EnsureSize(context.NumDatapoints);

        using var columnWriter = writer.NextColumn().LogicalWriter<int>();
        columnWriter.WriteBatch(data.ToArray());
    }

    /// <summary>
    /// Raw counts (<c>int32</c>) of every assay, including non-analyzed ones.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteRawCounts(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        var data = new List<int>(context.NumDatapoints);
        // Unlike WriteCounts, non-analyzed assays are not zeroed; their real counts are exported.
        foreach (var assayData in runUnit.GetAllAssays(true))
            data.AddRange(assayData.GetFilteredCounts(context.SampleFilter).Select(d => d.Value));

        data.EnsureSize(context.NumDatapoints);

        using var columnWriter = writer.NextColumn().LogicalWriter<int>();
        columnWriter.WriteBatch(data.ToArray());
    }

    #region Development 

    /// <summary>
    /// Sample matrix (<c>string</c>) of the project; <c>NA</c> when not set.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteSampleMatrix(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<string>();
        c.WriteBatch(Enumerable.Repeat(
            context.ProjectMetadata.SampleMatrix?.Value ?? "NA",
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Product (<c>string</c>), the product type of the project.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteProduct(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<string>();
        c.WriteBatch(Enumerable.Repeat(context.ProjectMetadata.ProductType.ToString(),
            context.NumDatapoints).ToArray());
    }

    #endregion

    /// <summary>
    /// Well index (<c>int32</c>) of each filtered sample.
    /// Expanded N×M.
    /// </summary>
    internal static void WriteWellIndex(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        // Sample-major values are repeated per assay, the same layout as the sample id column.
        using var writer1 = writer.NextColumn().LogicalWriter<int>();
        writer1.WriteBatch(Enumerable.Repeat(
            runUnit.Info.GetFilteredSamples(context.SampleFilter).Select(w => w.WellIndex.Value), runUnit.GetAllAssays(true).Count()).SelectMany(w => w).ToArray());
    }

    /// <summary>
    /// Sample source plate (<c>string</c>); empty when not set.
    /// Expanded N×M.  
    /// </summary>
    internal static void WriteSampleSourcePlate(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<string>();
        c.WriteBatch(Enumerable.Repeat(
            runUnit.Info.SampleSourcePlate?.Value ?? "",
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Sample plate (<c>string</c>); empty when not set.
    /// Expanded N×M.  
    /// </summary>
    internal static void WriteSamplePlate(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<string>();
        c.WriteBatch(Enumerable.Repeat(
            runUnit.Info.SamplePlate?.Value ?? "",
            context.NumDatapoints).ToArray());
    }

    /// <summary>
    /// Plate name (<c>string</c>).
    /// Expanded N×M.  
    /// </summary>
    internal static void WritePlateName(RowGroupWriter writer, RunUnitData runUnit, ParquetWriterContext context)
    {
        using var c = writer.NextColumn().LogicalWriter<string>();
        // The plate name column comes from PlateId, while the plate id column uses
        // ExternalPlateId.
        c.WriteBatch(Enumerable.Repeat(runUnit.Info.PlateId.Value,
            context.NumDatapoints).ToArray());
    }
}
