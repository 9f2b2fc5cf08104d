/*
 * Formats a DateTime as culture-invariant ISO 8601 text ending in a zzz offset.
 */
using System.Globalization;

namespace Lorlemex.NpxMap.Common;

public static class DateTimeExtensions
{
    public static string ToIso8601String(this DateTime dateTime)
    {
        return dateTime.ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture);
    }
}
