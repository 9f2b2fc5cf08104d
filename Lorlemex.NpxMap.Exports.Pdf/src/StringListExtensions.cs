/*
 * Joins a list of strings into a readable enumeration such as "a, b and c".
 */
using System.Collections.Generic;

namespace Lorlemex.NpxMap.Exports.Pdf
{
    public static class StringListExtensions
    {
        /// <summary>
        /// Modifies the list in place. For ["a","b","c"], "a" gets a comma and "b" gets " and",
        /// giving "a, b and c". A single item stays unchanged, and an empty list gives an empty
        /// string.
        /// </summary>
        public static string GenerateEnumerationText(this List<string> elements)
        {
            for (int itemIdx = 0; itemIdx < elements.Count; itemIdx++)
            {
                if (itemIdx == elements.Count - 2)
                {
                    elements[itemIdx] += " and";
                }
                else if (itemIdx != elements.Count - 1)
                {
                    elements[itemIdx] += ",";
                }
            }

            return string.Join(" ", elements);
        }
    }
}
