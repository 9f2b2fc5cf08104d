/*
 * Turns command-line selections into lots, either by looking up each given dar id through the
 * panel service or by picking one available lot per panel. Conflicting or empty selections raise a
 * CommandException.
 */
using CliFx.Exceptions;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

public class LotsUtility
{
    public static IEnumerable<Lot> ResolveLots(
        PanelService panelService,
        Random random,
        List<Panel> panels,
        List<DarId> darIds,
        bool latestBatch
    )
    {
        var haveDarIds = darIds is { Count: > 0 };
        var havePanels = panels is { Count: > 0 };

        if (haveDarIds & havePanels)
        {
            throw new CommandException("Please specify only one of --dar-ids and --panels");
        }

        if (haveDarIds & latestBatch)
        {
            throw new CommandException("Please specify only one of --dar-ids and --latest-batch");
        }

        if (haveDarIds)
        {
            var selectedLots = darIds.Select(panelService.Lot);

            // Groups the looked-up lots by panel so that two dar ids on the same panel are
            // rejected.
            foreach (
                var duplicates in selectedLots
                    .Select(x => (Panel: x.Panel, DarId: x.DarId))
                    .GroupBy(x => x.Panel)
            )
            {
                if (duplicates.Count() > 1)
                {
                    throw new CommandException(
                        $"Panel \"{duplicates.Key}\" has multiple darIds defined \"{string.Join(", ", duplicates.Select(x => x.DarId.Value).ToList())}\""
                    );
                }
            }

            // The sequence is lazy, so each enumeration calls panelService.Lot again.
            return selectedLots;
        }
        else if (havePanels)
        {
            var dict = new Dictionary<Panel, Lot>();
            // Also lazy; the dictionary lives on across enumerations, so a repeated panel gets the
            // lot first chosen for it.
            return panels.Select(panel =>
            {
                if (dict.TryGetValue(panel, out var lot))
                {
                    return lot;
                }

                var lots = panelService.AvailableLots(panel).ToList();

                // ^1 takes the last available lot; an empty list makes either index throw.
                var l = latestBatch ? lots[^1] : lots[random.Next(lots.Count)];
                dict.Add(l.Panel, l);

                return l;
            });
        }

        // Reached when neither dar ids nor panels were given, even if latestBatch is set.
        throw new CommandException("No DarIds or Panels supplied");
    }
}
