/*
 * Extension methods that check run definitions, plate layouts and DAR id selections, throwing an
 * ExploreException when a check fails. The path checks query the file system. The other checks
 * compare run units against a list of project plate ids, or against lots that a PanelService
 * resolves from DarIds.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

public static class ValidationExtensions
{
    public static void ValidatePaths(this List<PlateLayoutDefinition> plateLayouts)
    {
        foreach (PlateLayoutDefinition plateLayout in plateLayouts)
        {
            if (!File.Exists(plateLayout.Path))
            {
                throw new ExploreException("Plate layout file "+plateLayout.Path+" does not exist");
            }
        }
    }

    public static void ValidatePaths(this List<RunDefinition> runs)
    {
        foreach (RunDefinition run in runs)
        {
            // A run path passes if it is an existing directory, or an existing file whose name
            // ends in ".zip". The suffix test is case-sensitive, so ".ZIP" fails.
            if (!Directory.Exists(run.Path) && !(File.Exists(run.Path) && run.Path.EndsWith(".zip")))
            {
                throw new ExploreException("Run folder or zipped run folder "+ run.Path + " does not exist");
            }
        }
    }

    public static void ValidateIndexPlatesInRun(this List<RunDefinition> runs) {
        foreach (var run in runs)
        {
            // Run units are grouped by plate layout, and the distinct index plates are collected
            // for each layout. For example, two units on layout P1 with index plates 1 and 2
            // throw, while two on the same index plate pass.
            foreach (var (plateLayout, indexPlates) in run.RunUnits.GroupBy(x => x.PlateLayout).ToDictionary(x => x.Key, x => x.Select(a => a.IndexPlate).ToHashSet()))
            {
                // Skip(1).Any() is true when the set has two or more entries.
                if (indexPlates.Skip(1).Any())
                {
                    throw new ExploreException($"Plate layout {plateLayout} is connected to multiple index plates {string.Join(',', indexPlates)} in run {run.Path}");
                
                }
            }
        }
    }

    public static void ValidateIndexPlateLayoutsExists(this List<RunDefinition> runs, List<PlateId> plateIds)
    {
        // Every run unit whose layout is not among plateIds is collected. Repeats are removed only
        // when building the message.
        var nonExistingPlateLayouts = runs.SelectMany(run => run.RunUnits).Where(runUnit => !plateIds.Contains(runUnit.PlateLayout)).Select(runUnit => runUnit.PlateLayout).ToList();
        if (nonExistingPlateLayouts.Count != 0) {
            throw new ExploreException("Plate layout "+String.Join(',', nonExistingPlateLayouts.Distinct())+" does not exist in project");
        }
    }

    public static void ValidateDarIds(this List<DarId> selectedDarIds, ProductType productType, PanelService panelService)
    {
        // Tracks the panels seen so far, so a second DarId resolving to an already seen panel
        // fails. The duplicate check runs before the product check.
        var blocks = new HashSet<Panel>();

        foreach (var darId in selectedDarIds)
        {
            var lot = panelService.Lot(darId);
            if (!blocks.Add(lot.Panel))
            {
                throw new ExploreException($"Multiple lots specified for the same Panel {lot.Panel}");
            }
            if (lot.ProductType != productType)
            {
                throw new ExploreException($"DarId {lot} does not belong to product {productType}");
            }
        }
    }

    public static void ValidateDarIds(this List<RunDefinition> runs, List<DarId> selectedDarIds, PanelService panelService)
    {
        // A run unit with a panel needs at least one selected DarId whose lot has that panel. With
        // no DarIds selected, any unit with a panel throws. Units with a null panel are skipped,
        // and every selected lot is resolved again for each unit.
        foreach (var runUnit in runs.SelectMany(x => x.RunUnits))
        {
            if (runUnit.Panel is not null && selectedDarIds.All(x => panelService.Lot(x).Panel != runUnit.Panel))
            {
                throw new ExploreException($"Block or panel {runUnit.Panel} of run unit has no Data Analysis Reference ID specified");
            }
        }
    }

}
