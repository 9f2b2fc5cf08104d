/*
 * Benchmark that times two exports of a saved project, first to CSV and then to Parquet, and logs
 * each duration in seconds. It loads the project from the same relative folder that
 * SaveLargeProject writes to, so it relies on that output being present. Both files are written to
 * the current working directory.
 */
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Exports;
using Lorlemex.NpxMap.Project;

namespace Lorlemex.NpxMap.Cli;

public class ExportFiles : IBenchmark
{
    private ProjectFactory _projectFactory;
    private PanelService _panelService;
    private ILogger _logger;

    public ExportFiles(ProjectFactory projectFactory, PanelService panelService, ILogger logger)
    {
        _projectFactory = projectFactory;
        _panelService = panelService;
        _logger = logger;
    }

    private static readonly string _path = "./Benchmark/SaveLargeProject";
    public void Run()
    {
        _logger.LogInformation("Starting export of csv file ...");
        // Loading happens before the stopwatch starts, so only the exports are timed.
        var project = _projectFactory.Load(_path);
        var stopwatch = new Stopwatch(); 
        stopwatch.Start();
        new CsvFile(project.GetAllRunUnitData(), NormalizationType.PlateControl, _panelService).Write("csv_export.csv", false);
        stopwatch.Stop();
        _logger.LogInformation("Exporting csv file took {Elapsed} seconds", stopwatch.Elapsed.TotalSeconds);
        
        _logger.LogInformation("Starting export of parquet file ...");
        stopwatch.Restart();
        // Run-unit data is fetched again inside the timed span and turned into a list for the
        // Parquet writer.
        new ParquetFile(project.Metadata(), _panelService, project.GetAllRunUnitData().ToList()).WriteParquet("parquet_export.parquet", ExportProfile.CliDataExportFile);
        stopwatch.Stop();
        _logger.LogInformation("Exporting parquetFile file took {Elapsed} seconds", stopwatch.Elapsed.TotalSeconds);
    }

}
