/*
 * Computes the median of IIntegerType wrappers. The values are copied and sorted, and empty input
 * throws. An even count averages the two middle values as a double, so [2, 5] gives 3.5.
 */
namespace Lorlemex.NpxMap.Common
{
    public static class EnumerableIIntegerTypeExtensions
    {
        public static double Median<T>(this IEnumerable<T> values) where T : IIntegerType
        {
            var array = values.Select(e => e.Value).ToArray();
            Array.Sort(array);
            int length = array.Length;
            if (length == 0)
            {
                throw new ArgumentException("Unexpected empty enumerable", nameof(values));
            }
            if (array.Length % 2 != 0)
            {
                return array[array.Length / 2];
            }
            var i = array[length / 2 - 1];
            var j = array[length / 2];
            return (i + j) / 2d;
        }
    }
}
