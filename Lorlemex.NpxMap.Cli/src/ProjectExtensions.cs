/*
 * Builds and saves an Explore project from a ProjectDefinition. It creates the project through the
 * factory, copies fields and annotations, selects each listed DarId, imports every plate layout
 * and then imports runs. The order matters, because run units look up plate layouts and DarIds by
 * name and panel. ImportRuns parses each run folder and resolves each run unit's layout, metadata,
 * panel and lot on the calling thread. It reads count files in parallel tasks, then imports the
 * results one by one in input order.
 */
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Cli;

public static class ProjectExtensions
{
    public static IExploreProject Create(
        this ProjectDefinition definition,
        ProjectFactory projectFactory,
        PanelService panelService,
        string output,
        ILogger logger
    )
    {
        var project = projectFactory.Create(definition.ProductType, output);
        project.SetProjectFields(definition);
        if (definition.Annotations != null)
        {
            foreach (var (key, value) in definition.Annotations)
            {
                project.ProjectInformation.Annotations.Add(key, value);
            }
        }

        foreach (var darId in definition.SelectedDarIds)
        {
            project.SelectDarId(darId);
        }

        foreach (var plateLayout in definition.PlateLayouts)
        {
            // Parse warnings are logged rather than thrown, so a layout with warnings is still
            // imported.
            var plateLayoutResult = Parsers.ParsePlateLayout(plateLayout.Path, plateLayout.PlateId);
            plateLayoutResult.LogWarning(logger);
            project.ImportPlateLayout(plateLayoutResult.PlateLayout);
        }

        project.ImportRuns(definition.Runs, panelService, logger);
        // Saves once, after all layouts and runs are in.
        project.Save();

        return project;
    }

    /// <summary>
    /// Normalization and project name are always overwritten. Any other field left null in the
    /// definition keeps the project's current value.
    /// </summary>
    private static void SetProjectFields(this IExploreProject project, ProjectDefinition def)
    {
        project.ProjectInformation.NormalizationType = def.Normalization;
        project.ProjectInformation.ProjectName = def.ProjectName;

        if (def.SampleMatrix is not null)
            project.ProjectInformation.SampleMatrix = def.SampleMatrix;
        if (def.CustomerName is not null)
            project.ProjectInformation.CustomerName = def.CustomerName;
        if (def.CustomerEmail is not null)
            project.ProjectInformation.CustomerEmail = def.CustomerEmail;
        if (def.BusinessDevelopmentManagerName is not null)
            project.ProjectInformation.BusinessDevelopmentManagerName = def.BusinessDevelopmentManagerName;
        if (def.BusinessDevelopmentManagerEmail is not null)
            project.ProjectInformation.BusinessDevelopmentManagerEmail = def.BusinessDevelopmentManagerEmail;
        if (def.AnalysisLabName is not null)
            project.ProjectInformation.AnalysisLabName = def.AnalysisLabName;
        if (def.AnalysisLabEmail is not null)
            project.ProjectInformation.AnalysisLabEmail = def.AnalysisLabEmail;
        if (def.ReportComment is not null)
            project.ProjectInformation.ReportComment = def.ReportComment;
    }

    public static void ImportRuns(
        this IExploreProject project,
        IEnumerable<RunDefinition> runs,
        PanelService panelService,
        ILogger logger
    )
    {
        List<Task<RunUnitResult>> results = [];
        foreach (var run in runs)
        {
            INgsRunFolder runFolder;
            // The suffix check is case-sensitive, so a path ending in ".ZIP" goes to the folder
            // parser.
            if (!run.Path.EndsWith(".zip"))
            {
                var folder = Parsers.ParseRunFolder(run.Path);
                runFolder = folder;
            }
            else
            {
                var folder = Parsers.ParseZippedRunFolder(run.Path);
                runFolder = folder;
            }

            // A product type mismatch between folder and project only logs a warning.
            runFolder.RunFolderProductTypeStatus(project.ProductType).LogWarning(logger);
            run.VerifyIlluminaLibraryId(runFolder, logger);
            foreach (var runUnit in run.RunUnits)
            {
                var plateLayout = project.PlateLayout(runUnit.PlateLayout);
                var metadata = runFolder.Find(project.ProductType, runUnit.Panel, runUnit.IndexPlate, runUnit.LibraryNumber);
                runUnit.VerifyRunUnitTypeAgainstEstimated(metadata);
                // An explicitly given panel wins over the one estimated from the run folder's
                // metadata.
                var panel = runUnit.Panel ?? metadata.EstimatedPanel.ToPanel();
                var lot = panelService.Lot(project.GetDarId(panel));

                // Only reading counts and building RunUnitData run on the thread pool. Each
                // closure captures its own iteration's lot, layout and metadata.
                results.Add(
                    Task.Run<RunUnitResult>(() =>
                    {
                        var countsResult = runFolder.GetCountsFile(metadata);
                        // A run unit with no Included value is treated as included.
                        var runUnitData = RunUnitData.Create(lot, plateLayout, countsResult, metadata, runUnit.Included ?? true);
                        return new RunUnitResult { RunUnitData = runUnitData, Counts = countsResult };
                    })
                );
            }
        }

        var tasks = results.ToArray();
        // If any task faults, WaitAll throws an AggregateException, and no run unit from this call
        // is imported.
        Task.WaitAll(tasks);
        // Imports happen sequentially in task creation order, so the project is changed from one
        // thread only.
        foreach (var result in results)
        {
            project.ImportRunUnit(result.Result);
        }
    }
}
