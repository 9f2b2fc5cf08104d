/*
 * Imports the run units of one sequencing run folder into an existing project. For each run unit
 * whose index plate has a layout given by -a or -b, the plate layout, analysis reference id and
 * lot are looked up on the calling thread. Reading the counts and creating the RunUnitData then
 * run as parallel tasks. After all tasks finish, the results are imported in run-metadata order
 * and the project is saved once.
 */
namespace Lorlemex.NpxMap.Cli;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;
using Lorlemex.NpxMap.QC;
using static System.String;
using static Lorlemex.NpxMap.Common.Parsers;

[Command("project add-run", Description = "Add a run folder to a specified project.")]
public class ProjectAddRunCommand(
    ProjectFactory projectFactory,
    PanelService panelService,
    ILogger<ProjectAddRunCommand> logger) : ICommand
{
    [CommandOption("input", 'i', IsRequired = true,
        Description = "Path to the run folder.")]
    public required DirectoryInfo Input { get; init; }

    [CommandOption("output", 'o', IsRequired = true,
        Description = "Path to project.")]
    public required DirectoryInfo Output { get; init; }

    [CommandOption('a', IsRequired = false,
        Description = "Plate layout for Index plate A")]
    public string? IndexPlateA { get; init; }

    [CommandOption('b', IsRequired = false,
        Description = "Plate layout for Index plate B")]
    public string? IndexPlateB { get; init; }

    /// <summary>
    /// Maps index plate number 1 to the -a layout and 2 to the -b layout. A null result makes
    /// ExecuteAsync skip that run unit, and any other plate number throws a CommandException.
    /// </summary>
    public string? IndexPlateLayout(IndexPlateName indexPlate) =>
        indexPlate.ToNumber() switch
        {
            1 => IndexPlateA ?? null,
            2 => IndexPlateB ?? null,
            _ => throw new CommandException($"Unsupported index plate {indexPlate}")
        };

    public ValueTask ExecuteAsync(IConsole console)
    {
        // The cast picks the LoadPanelData overload that takes a FileInfo.
        panelService.LoadPanelData((FileInfo?)null);
        var project = projectFactory.Load(Output.FullName);
        var tasks = new List<Task<RunUnitResult>>();
        INgsRunFolder runFolder = ParseRunFolder(Input.FullName);

        runFolder.RunFolderProductTypeStatus(project.ProductType)
            .LogWarning(logger);

        foreach (var runUnit in runFolder.Metadata)
        {
            var indexPlate = IndexPlateLayout(runUnit.IndexPlate.Name);
            if (indexPlate == null) continue;

            var layout = project.PlateLayout(new PlateId(indexPlate));

            var darId = project.GetDarId(runUnit.EstimatedPanel.ToPanel());
            var lot = panelService.Lot(darId);
            tasks.Add(Task.Run(() =>
            {
                var counts = runFolder.GetCountsFile(runUnit);

                return new RunUnitResult
                {
                    RunUnitData = QC.RunUnitData.Create(lot, layout, counts, runUnit),
                    Counts = counts
                };
            }));
        }

        var tasksArray = tasks.ToArray();
        // If any task faulted, WaitAll throws an AggregateException here, so no run unit is
        // imported and nothing is saved.
        Task.WaitAll(tasksArray);

        foreach (var runUnitResult in tasks.Select(t => t.Result)) project.ImportRunUnit(runUnitResult);

        project.Save();
        return default;
    }
}
