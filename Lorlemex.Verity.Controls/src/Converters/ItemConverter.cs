using System.Globalization;
using Avalonia.Data.Converters;

namespace Lorlemex.Verity.Controls.Converters;

/// <summary>
/// Turns a LorlemexCompleteBox item into the text it is listed, searched and measured by: its
/// ToString.
/// </summary>
public class ItemConverter : IValueConverter
{
    public static readonly ItemConverter Instance = new();

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value?.ToString();

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
