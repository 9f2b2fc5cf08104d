/*
 * Computes summary statistics over IDoubleType wrappers by reading each Value. Each method throws
 * ArgumentException on empty input, and StandardDeviation also rejects a single value.
 */
namespace Lorlemex.NpxMap.Common
{
    public static class EnumerableIDoubleTypeExtensions
    {
        public static double Average<T>(this List<T> values) where T : IDoubleType
        {
            if (values.Count == 0)
            {
                throw new ArgumentException("Unexpected empty enumerable", nameof(values));
            }
            return values.Select(v => v.Value).Sum() / values.Count;
        }

        public static double Median<T>(this IEnumerable<T> values, bool isSorted = false) where T : IDoubleType
        {
            // Values are copied into a new array, so sorting never reorders the caller's sequence.
            // Passing isSorted as true skips the sort, so the input must then already be
            // ascending.
            double[] array = [.. values.Select(e => e.Value)];
            if (!isSorted)
            {
                Array.Sort(array);
            }
            int length = array.Length;
            if (length == 0)
            {
                throw new ArgumentException("Unexpected empty enumerable", nameof(values));
            }
            // An odd count returns the middle entry. An even count averages the two middle
            // entries, so [1, 3, 5, 7] gives (3 + 5) / 2 = 4.
            if (array.Length % 2 != 0)
            {
                return array[array.Length / 2];
            }
            var i = array[length / 2 - 1];
            var j = array[length / 2];
            return (i + j) / 2d;
        }

        public static T Percentile<T>(this List<T> values, int percentile, bool isSorted = false) where T : IDoubleType
        {
            if (values.Count == 0)
            {
                throw new ArgumentException("Unexpected empty enumerable", nameof(values));
            }
            if (percentile < 0 || percentile > 100)
            {
                throw new ArgumentException($"Expected to be in range [0,100], was {percentile}", nameof(percentile));
            }

            var sortedValues = values;
            if (!isSorted)
            {
                List<T> sorted = new();
                sorted.AddRange(values.OrderBy(i => i.Value));
                sortedValues = sorted;
            }

            // Nearest rank: ceil(percentile / 100 × count) is a 1-based rank. For 10 values at
            // percentile 25, ceil(2.5) = 3 selects the third smallest. Percentile 0 gives rank 0,
            // which is clamped to the first element.
            var index = (int)Math.Ceiling(percentile / 100d * sortedValues.Count);
            return sortedValues[Math.Max(index - 1, 0)];
        }

        public static double StandardDeviation<T>(this List<T> values) where T : IDoubleType
        {
            int n = values.Count;
            switch (n)
            {
                case 0:
                    throw new ArgumentException("Unexpected empty enumerable", nameof(values));
                case 1:
                    throw new ArgumentException($"Cannot calculate standard deviation of one value", nameof(values));
            }
            var mean = values.Select(value => value.Value).Average();
            // This is the sample deviation, with divisor n - 1. Inside the lambda, n is an
            // element, not the count. For 2 and 4 the mean is 3, the squares sum to 2, and √(2 /
            // 1) ≈ 1.414.
            return Math.Sqrt(values.Select(n => Math.Pow(n.Value - mean, 2)).Sum() / (n - 1));
        }

        public static IEnumerable<double> DeviationFromMedian<T>(this List<T> values) where T : IDoubleType
        {
            // The median is computed once, right here, so empty input throws now. The lazy Select
            // then subtracts that fixed median, so [1, 2, 10] yields -1, 0, 8.
            var median = values.Median();
            return values.Select(value => value.Value - median);
        }
    }
}
