/*
 * Reads a batch from a semicolon-delimited CSV file and turns each row into a BatchEntry whose
 * relative paths are resolved against the CSV file's folder. Calculate checks that each panel maps
 * to one DarID, applies assay definitions through the first entry, then builds one RunUnitData per
 * entry on parallel tasks and returns them in entry order.
 */
using System.Globalization;
using CliFx.Exceptions;
using CsvHelper;
using CsvHelper.Configuration;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Exports.Pdf;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Cli;

public class Batch : List<BatchEntry>
{
    public Batch(IEnumerable<BatchEntry> entries)
    {
        AddRange(entries);
    }

    public static Batch Parse(string path)
    {
        CsvConfiguration configuration =
            new(CultureInfo.InvariantCulture)
            {
                Delimiter = ";"
            };

        using var reader = new StreamReader(path);
        using var csv = new CsvReader(reader, configuration);
        csv.Context.RegisterClassMap<BatchRecordMap>();
        // ToList reads every row while the reader is still open, so the later Select works on the
        // list after disposal.
        var records = csv.GetRecords<BatchRecord>().ToList();
        // Relative paths in rows resolve against the CSV's own directory, not the process working
        // directory.
        var root = Path.GetDirectoryName(Path.GetFullPath(path))
                   ?? throw new CommandException(
                          "Could not resolve path of batch input file");

        return new Batch(
            records.Select(record =>
            {
                BatchEntry entry = (BatchEntry)record;
                entry.ResolveRelativePaths(root);

                return entry;
            }));
    }

    /// <summary>
    /// Parallel calculate the RunUnitDatas for each entry in this Batch
    /// </summary>
    /// <param name="panelService">Provides the PanelMeta for the records in this Batch</param>
    public List<RunUnitData> Calculate(PanelService panelService, ILogger logger)
    {
        VerifyBatchEntries(panelService);

        this[0].ApplyAssayDefinitions(panelService);

        // Each task looks up its lot and loads counts and plate layout independently, sharing
        // panelService and logger across threads.
        Task<RunUnitData>[] tasks = this.Select(entry =>
                                 Task.Run(() =>
                                          {
                                              var lot = panelService.Lot(entry.DarID);
                                              CountsData countsData = entry.GetCountsData();
                                              PlateLayout plateLayout = entry.GetPlateLayout(logger);
                                              // A batch row has no run metadata: the run metadata
                                              // columns get dummy values.
                                              var metadata = new RunUnitMetadata
                                              {
                                                  Id = new RunUnitId(),
                                                  IndexPlate = new IndexPlate(entry.ProductType, entry.ProductType == ProductType.Explore3072 ? IndexPlateName.IndexPlate1 : IndexPlateName.IndexPlateA, new IndexPlateVersion(1)),
                                              };

                                              return RunUnitData.Create(lot, plateLayout, countsData, metadata, true);
                                          }))
                             .ToArray();

        Task[] array = tasks;
        // If any task faulted, WaitAll throws an AggregateException and no results are returned.
        Task.WaitAll(array);

        // All tasks are complete, so Result does not block, and the order follows the batch rows.
        return tasks.Select(x => x.Result).ToList();
    }

    /// <summary>
    /// Two entries with the same panel and DarIDs A and B throw. A repeated pair of the same panel
    /// and DarID passes.
    /// </summary>
    private void VerifyBatchEntries(PanelService panelService)
    {
        Dictionary<Panel, DarId> panelMap = new();

        foreach (BatchEntry entry in this)
        {
            var panel = panelService.Lot(entry.DarID).Panel;

            if (panelMap.TryGetValue(panel, out var existingDarId))
            {
                if (existingDarId != entry.DarID)
                {
                    throw new CommandException($"Block/Panel {panel} has multiple darIds: {existingDarId} and {entry.DarID}");
                }
            }
            else
            {
                panelMap.Add(panel, entry.DarID);
            }
        }
    }
}
