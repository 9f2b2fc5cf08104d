/*
 * Checks that a string is non-empty and contains only Basic Latin, Latin-1 Supplement and Latin
 * Extended-A characters, using a source-generated regex.
 */
using System.Text.RegularExpressions;

namespace Lorlemex.NpxMap.Common
{
    public static partial class ValidationExtensions
    {
        const string ValidPattern = @"^[\p{IsBasicLatin}\p{IsLatin-1Supplement}\p{IsLatinExtended-A}]+$";

        [GeneratedRegex(ValidPattern)]
        private static partial Regex Regex();

        public static bool HasValidChars(this string value) => Regex().IsMatch(value);
    }
}
