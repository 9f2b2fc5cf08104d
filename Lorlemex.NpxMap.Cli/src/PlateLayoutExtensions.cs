/*
 * Shuffles a plate's samples into random well positions and returns a new layout sorted by
 * position, keeping the plate ID and metadata.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

public static class PlateLayoutExtensions
{
    public static PlateLayout RandomizePlate(this PlateLayout plateLayout, Random random)
    {
        // Sorting 1 to 96 by random keys gives a permutation, so each well gets a unique new
        // index. The loop reads exactly 96 wells, so the layout must hold at least 96.
        var wellIndexes = Enumerable
            .Range(1, 96)
            .OrderBy(_ => random.Next())
            .ToList();
        List<Well> wells = [];
        foreach (var i in Enumerable.Range(0, 96))
        {
            var well = plateLayout.Wells[i];
            wells.Add(
                new Well
                {
                    WellIndex = new WellIndex(wellIndexes[i]),
                    SampleId = well.SampleId,
                    SampleType = well.SampleType,
                    ProjectName = well.ProjectName,
                    SampleMatrix = well.SampleMatrix,
                }
            );
        }

        return new PlateLayout(plateLayout.PlateId, wells.OrderBy(x => x.WellIndex).ToList(), plateLayout.PlateMetaData);
    }
}
