using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Data.Converters;
using Avalonia.Media;

namespace Lorlemex.Verity.Controls.Converters;

/// <summary>
/// Builds a LorlemexCompleteBox row from the item text and the search text: every
/// case-insensitive occurrence of the search text is drawn bold.
/// </summary>
public class CompleteBoxItemConverter : IMultiValueConverter
{
    public static readonly CompleteBoxItemConverter Instance = new();

    /// <summary>
    /// The row's TextBlock; LorlemexCompleteBox measures item texts with it to size the popup.
    /// </summary>
    public static TextBlock GetTextBlock() => new() { Padding = new Thickness(8, 6) };

    public object? Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
    {
        var text = values.Count > 0 ? values[0] as string ?? "" : "";
        var search = values.Count > 1 ? values[1] as string ?? "" : "";
        var textBlock = GetTextBlock();
        textBlock.Inlines = [];

        var start = 0;
        var index = search.Length == 0 ? -1 : text.IndexOf(search, StringComparison.OrdinalIgnoreCase);
        while (index >= 0)
        {
            if (index > start)
            {
                textBlock.Inlines.Add(new Run(text[start..index]));
            }
            textBlock.Inlines.Add(new Run(text.Substring(index, search.Length)) { FontWeight = FontWeight.Bold });
            start = index + search.Length;
            index = text.IndexOf(search, start, StringComparison.OrdinalIgnoreCase);
        }
        if (start < text.Length)
        {
            textBlock.Inlines.Add(new Run(text[start..]));
        }

        return textBlock;
    }
}
