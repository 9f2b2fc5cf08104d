/*
 * String helpers that resolve a non-rooted path against an optional root, cut text to a maximum
 * length, and replace a null string or null IStringType with a default.
 */
using System.IO;

namespace Lorlemex.NpxMap.Common;

public static class StringExtensions
{
    public static bool IsPathRelative(this string path)
    {
        return !Path.IsPathRooted(path);
    }

    /// <summary>
    /// A null root or a rooted path is returned unchanged. Otherwise Path.Join appends the path to
    /// the root, so "a.csv" under "/runs" gives "/runs/a.csv".
    /// </summary>
    public static string ResolveRelativePath(this string path, string? root)
    {
        if (root != null && path.IsPathRelative())
        {
            return Path.Join(root, path);
        }

        return path;
    }

    public static string Truncate(this string value, int length)
    {
        return value.Length <= length ? value : value.Substring(0, length);
    }

    public static string OrDefault(this string? value, string defaultValue = "")
    {
        return value ?? defaultValue;
    }

    public static string OrDefault(this IStringType? stringType, string defaultValue = "")
    {
        return stringType?.Value ?? defaultValue;
    }
}
