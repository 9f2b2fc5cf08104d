/*
 * Turns parsed counts rows into per-assay Counts lists that line up with a list of wells. ToLookup
 * groups the rows by forward barcode, and CountsForAssay looks up one assay's rows and returns one
 * Counts for each requested well.
 */
namespace Lorlemex.NpxMap.Common;

public static class CountsDataExtensions
{
    public static List<Counts> CountsForAssay(this Dictionary<ForwardBarcode, List<CountsRow>> countsData,
        Assay assay, List<Well> samples)
    {
        if (samples.Count == 0)
        {
            return [];
        }

        // A missing barcode is an error only for Explore3072 products; for any other product every
        // well gets a count of 1.
        if (!countsData.TryGetValue(assay.ForwardBarcode, out var assayCounts))
        {
            if (assay.ForwardBarcode.ProductType == ProductType.Explore3072)
            {
                throw new CountsException($"Expected forward barcode {assay.ForwardBarcode} was not found in counts file");
            }
            
            return [.. Enumerable.Repeat(new Counts(1), samples.Count)];
        }

        var lookup = samples.Select(x => x.WellIndex!.Value).ToHashSet();

        // Keeps the rows whose sample index belongs to one of the wells and sorts them by that
        // index, so the fast path returns counts in ascending index order.
        var orderedCounts = assayCounts.Where(data => lookup.Contains(data.SampleIndex!.Value))
            .OrderBy(data => data.SampleIndex!.Value).ToList();

        // When the number of rows differs from the number of wells, each well is matched on its
        // own, taking the first row with its index or 1 if there is none. For example, wells 1, 2,
        // 3 with rows for 1 and 3 give [count1, 1, count3].
        if (orderedCounts.Count != samples.Count)
        {
            var keyValuePairs = orderedCounts.Select(data => new System.Tuple<SampleIndex, int>(data.SampleIndex!, data.Count)).ToList();
            var result = new List<Counts>();
            foreach (var sample in samples)
            {
                var counts = keyValuePairs.Where(tuple => tuple.Item1.Value == sample.WellIndex!.Value);
                if (counts.Any())
                {
                    result.Add(new Counts(counts.First().Item2));
                }
                else
                {
                    result.Add(new Counts(1));
                }
            }

            return result;
        }

        return orderedCounts.Select(data => new Counts(data.Count)).ToList();
    }

    public static Dictionary<ForwardBarcode, List<CountsRow>> ToLookup(this CountsData countsData)
    {
        return countsData.GroupBy(x => x.ForwardBarcode)
            .ToDictionary(x => new ForwardBarcode(x.Key), x => x.ToList());
    }
}
