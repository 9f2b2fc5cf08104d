using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;

namespace Lorlemex.NpxMap.Cli;

public static class RunExtensions
{
    public static IEnumerable<RunGenerator> CreateRunDivision(
        this IEnumerable<GenPlateLayout> allPlateLayouts,
        int numberOfPlates,
        List<Lot> lots,
        Random random,
        string folder
    )
    {
        // The product type comes from the first layout, so the sequence must not be empty and all
        // layouts are taken as the same product.
        var productType = allPlateLayouts.First().ProductType;
        var platesPerRun = productType switch
        {
            ProductType.Explore3072 => 4,
            ProductType.ExploreHT => 2,
            ProductType.Reveal => 1,
            _ => throw new ArgumentException($"Could not get number of runs for product type {productType}"),
        };
        // Rounds up so a partial last run still gets a run. For example, 5 Explore 3072 plates at 4 per
        // run make 2 runs of 4 and 1 plates.
        var numberOfRuns = (int)Math.Ceiling((double)numberOfPlates / platesPerRun);
        foreach (var i in Enumerable.Range(0, numberOfRuns))
        {
            var plateLayouts = allPlateLayouts.Skip(i * platesPerRun).Take(platesPerRun).ToList();
            yield return new RunGenerator(plateLayouts, lots, random, folder);
        }
    }
}
