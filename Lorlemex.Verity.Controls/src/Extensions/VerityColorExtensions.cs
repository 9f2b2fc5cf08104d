/*
 * Resolves VerityColor enum values to colors defined in the running Avalonia application's
 * resources. GetResourceKey maps each value to a string key. GetAvaloniaColor looks that key up
 * and requires a Color there, and GetSolidColorBrush wraps the result in a new brush. The key
 * mapping runs first, so an unmapped value throws ArgumentException before the application is
 * checked.
 */
using System;
using Avalonia;
using Avalonia.Media;
using Avalonia.Styling;
using Lorlemex.Verity.Controls.Enumerations;

namespace Lorlemex.Verity.Controls.Extensions;

public static class VerityColorExtensions
{
    /// <summary>
    /// Keys use a family/shade form with a slash, so Blue300 gives "Blue/300". Single colors such
    /// as Background or White use their own name as the key. These strings are what the resource
    /// lookup searches for, so they must match the keys declared in the application resources.
    /// </summary>
    public static string GetResourceKey(this VerityColor color)
    {
        // Any value without an arm reaches the discard arm and throws ArgumentException, including
        // an integer cast to VerityColor outside the named members.
        string key = color switch
        {
            VerityColor.Background => "Background",
            VerityColor.Foreground => "Foreground",
            VerityColor.ForegroundAlt => "ForegroundAlt",
            VerityColor.Alpha100 => "Alpha/100",
            VerityColor.Alpha200 => "Alpha/200",
            VerityColor.Alpha300 => "Alpha/300",
            VerityColor.Alpha400 => "Alpha/400",
            VerityColor.Alpha500 => "Alpha/500",
            VerityColor.Alpha600 => "Alpha/600",
            VerityColor.Neutral100 => "Neutral/100",
            VerityColor.Neutral200 => "Neutral/200",
            VerityColor.Neutral300 => "Neutral/300",
            VerityColor.Neutral400 => "Neutral/400",
            VerityColor.Neutral500 => "Neutral/500",
            VerityColor.Neutral600 => "Neutral/600",
            VerityColor.AlphaBlue => "Alpha/Blue",
            VerityColor.White => "White",
            VerityColor.Black => "Black",
            VerityColor.Blue100 => "Blue/100",
            VerityColor.Blue200 => "Blue/200",
            VerityColor.Blue300 => "Blue/300",
            VerityColor.Blue400 => "Blue/400",
            VerityColor.Blue500 => "Blue/500",
            VerityColor.Blue600 => "Blue/600",
            VerityColor.Teal100 => "Teal/100",
            VerityColor.Teal200 => "Teal/200",
            VerityColor.Teal300 => "Teal/300",
            VerityColor.Teal400 => "Teal/400",
            VerityColor.Teal500 => "Teal/500",
            VerityColor.Teal600 => "Teal/600",
            VerityColor.Green100 => "Green/100",
            VerityColor.Green200 => "Green/200",
            VerityColor.Green300 => "Green/300",
            VerityColor.Green400 => "Green/400",
            VerityColor.Gold100 => "Gold/100",
            VerityColor.Gold200 => "Gold/200",
            VerityColor.Gold300 => "Gold/300",
            VerityColor.Gold400 => "Gold/400",
            VerityColor.Gold500 => "Gold/500",
            VerityColor.Gold600 => "Gold/600",
            VerityColor.Red100 => "Red/100",
            VerityColor.Red200 => "Red/200",
            VerityColor.Red300 => "Red/300",
            VerityColor.Red400 => "Red/400",
            VerityColor.Falu100 => "Falu/100",
            VerityColor.Falu200 => "Falu/200",
            VerityColor.Falu300 => "Falu/300",
            VerityColor.Falu400 => "Falu/400",
            VerityColor.Falu500 => "Falu/500",
            VerityColor.Falu600 => "Falu/600",
            VerityColor.Falu700 => "Falu/700",
            VerityColor.Sky100 => "Sky/100",
            VerityColor.Sky200 => "Sky/200",
            VerityColor.Sky300 => "Sky/300",
            VerityColor.Sky400 => "Sky/400",
            VerityColor.Sky500 => "Sky/500",
            VerityColor.Sky600 => "Sky/600",
            VerityColor.Sky700 => "Sky/700",
            VerityColor.Orange100 => "Orange/100",
            VerityColor.Orange200 => "Orange/200",
            VerityColor.Orange300 => "Orange/300",
            VerityColor.Orange400 => "Orange/400",
            VerityColor.Orange500 => "Orange/500",
            VerityColor.Violet100 => "Violet/100",
            VerityColor.Violet200 => "Violet/200",
            VerityColor.Magenta100 => "Magenta/100",

            _ => throw new ArgumentException($"Resourcekey for VerityColor enum \"{color}\" not supported"),
        };

        return key;
    }

    /// <summary>
    /// defaultColor is used only when Application.Current is null. A missing key, or a resource
    /// that is not a Color, throws whether or not a default is given.
    /// </summary>
    public static Color GetAvaloniaColor(this VerityColor verityColor, Color? defaultColor = null)
    {
        var resourceKey = verityColor.GetResourceKey();

        if (Application.Current == null)
        {
            if (defaultColor != null)
            {
                return defaultColor.Value;
            }
            throw new ArgumentException("Cannot access resources, Application.Current is null");
        }

        // The lookup passes ThemeVariant.Default rather than the application's active variant. A
        // value that is found but is a brush or any other non-Color type falls through to the
        // exception below.
        if (Application.Current.TryGetResource(resourceKey, ThemeVariant.Default, out var value) &&
            value is Color color)
        {
            return color;
        }

        throw new InvalidOperationException($"key {resourceKey} not found in resources");

    }

    /// <summary>
    /// A new brush is created on every call. It throws in the same cases as GetAvaloniaColor,
    /// because no default color is passed.
    /// </summary>
    public static SolidColorBrush GetSolidColorBrush(this VerityColor verityColor)
    {
        return new SolidColorBrush(verityColor.GetAvaloniaColor());
    }
}
