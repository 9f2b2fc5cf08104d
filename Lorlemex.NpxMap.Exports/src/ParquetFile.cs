/*
 * Writes run unit data to a gzip-compressed parquet file, one row group per run unit. The column
 * set comes from PrepareSchema, which reflects over ParquetFormat for fields whose description
 * attribute allows the chosen profile, and each column's writer delegate fills its column from the
 * run unit and a shared ParquetWriterContext. Run units come either from a list given at
 * construction or from a channel read until it completes; only the list path computes project
 * statistics for the context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Channels;
using System.Threading.Tasks;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;
using ParquetSharp;

namespace Lorlemex.NpxMap.Exports;

/// <summary>
/// Pairs a column definition with an optional delegate that writes that column's values for one run
/// unit into the current row group.
/// </summary>
public class ParquetColumn(Column column, Action<RowGroupWriter, RunUnitData, ParquetWriterContext>? writer)
{
    public Column Column { get; set; } = column;
    public Action<RowGroupWriter, RunUnitData, ParquetWriterContext>? Writer { get; set; } = writer;
}

public class ParquetFile
{
    private readonly ProjectMetadataDto _projectMetadata;
    private readonly PanelService _panelService;
    private readonly List<RunUnitData> _runUnits;

    public ParquetFile(ProjectMetadataDto projectMetadata, PanelService panelService)
        : this(projectMetadata, panelService, [])
    {
        _projectMetadata = projectMetadata;
        _panelService = panelService;
    }

    public ParquetFile(ProjectMetadataDto projectMetadata, PanelService panelService, List<RunUnitData> runUnits)
    {
        _projectMetadata = projectMetadata;
        _runUnits = runUnits;
        _panelService = panelService;
    }

    public void WriteParquet(string path, ExportProfile profile, bool overwrite = false)
    {
        // The existence check runs first, so an existing file with overwrite false throws before
        // the empty run unit check.
        EnsureFilePath(path, overwrite);

        if (_runUnits.Count == 0)
            throw new ExploreException("No run units were provided");

        var schema = PrepareSchema(profile);
        var sampleTypes = profile.GetAllowedSampleTypes();

        // Calculate statistics using StatisticsCalculation service
        var statisticsCalculator = new StatisticsCalculation(_panelService);
        var allStatistics = statisticsCalculator.CalculateProjectStatistics(_runUnits);
        using var fileWriter = new ParquetFileWriter(path,
            schema.Select(c => c.Column).ToArray(),
            Compression.Gzip,
            profile.GetMetadata(_projectMetadata));
        // Run units not marked as included are skipped unless the profile ranks above
        // ExtendedNPXFile.
        foreach (var runUnit in _runUnits.Where(x => x.Info.Included || profile > ExportProfile.ExtendedNPXFile))
            WriteRunUnitRowGroup(runUnit, schema, sampleTypes, fileWriter, allStatistics);
    }

    public async Task WriteParquetAsync(
        string path,
        Channel<RunUnitData> channel,
        ExportProfile profile,
        bool overwrite = false)
    {
        EnsureFilePath(path, overwrite);

        var schema = PrepareSchema(profile);
        var sampleTypes = profile.GetAllowedSampleTypes();
        using var fileWriter = new ParquetFileWriter(path,
            schema.Select(c => c.Column).ToArray(),
            Compression.Gzip,
            profile.GetMetadata(_projectMetadata));
        // WaitToReadAsync returns false once the channel is completed and drained, ending the
        // loop; no statistics are passed here, so the context's ProjectStatistics stays null.
        while (await channel.Reader.WaitToReadAsync())
        {
            var runUnit = await channel.Reader.ReadAsync();
            if (runUnit.Info.Included || profile > ExportProfile.ExtendedNPXFile)
                WriteRunUnitRowGroup(runUnit, schema, sampleTypes, fileWriter);
        }
    }

    private void EnsureFilePath(string path, bool overwrite)
    {
        if (File.Exists(path) && !overwrite)
            throw new ExploreException("File " + path + " already exists");
    }

    private void WriteRunUnitRowGroup(
        RunUnitData runUnit,
        ParquetColumn[] schema,
        List<SampleType> allowedSampleTypes,
        ParquetFileWriter fileWriter,
        ProjectStatistics? statistics = null)
    {
        var sampleFilter = runUnit.GetSampleFilter(allowedSampleTypes);
        using var rowGroup = fileWriter.AppendRowGroup();
        // Counts assays over all blocks and multiplies by the samples passing the filter; for
        // example, blocks with 3 and 4 assays and 10 filtered samples give 70 data points.
        var numAssays = runUnit.Blocks.Aggregate(
            0,
            (num, block) => num + block.GetAllAssays(true).Count());
        var numDatapoints = numAssays * runUnit.Info.GetFilteredSamples(sampleFilter).Count();
        var context = new ParquetWriterContext
        {
            PanelService = _panelService,
            NumDatapoints = numDatapoints,
            ProjectMetadata = _projectMetadata,
            ProjectStatistics = statistics,
            SampleFilter = sampleFilter
        };
        // Columns are written in schema order, and columns without a writer are passed over.
        foreach (var column in schema)
            column.Writer?.Invoke(rowGroup, runUnit, context);
    }

    internal static ParquetColumn[] PrepareSchema(ExportProfile profile)
    {
        var columns = new List<ParquetColumn>();
        // Field values are read with a null target, so only static fields holding a ParquetColumn
        // contribute; since Profile is compared with <=, a higher profile includes every column of
        // the lower ones.
        foreach (var fieldInfo in typeof(ParquetFormat).GetFields())
        foreach (var attr in fieldInfo.GetCustomAttributes(false))
            if (attr is ParquetDescriptionAttribute description && description.Profile <= profile)
                if (typeof(ParquetFormat).GetField(fieldInfo.Name)?.GetValue(null) is ParquetColumn columnToAdd)
                    columns.Add(columnToAdd);
        return columns.ToArray();
    }
}
