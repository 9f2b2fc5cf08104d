/*
 * Provides an Avalonia data template that draws a legend entry as one horizontal row: a colour box
 * filled with the colour ColorGradient returns for the item's ColorDeterminingValue, then a text
 * block showing the item's Value. The static property creates the template, and the template calls
 * the private builder for each item it accepts.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Lorlemex.Verity.Controls.Models;
using Lorlemex.Verity.Controls.Extensions;
using Avalonia.Layout;
using Avalonia.Media;
using Lorlemex.Verity.Controls.Common;

namespace Lorlemex.Verity.Controls.DataTemplates;

public class LegendItemModelTemplate
{
    /// <summary>
    /// Builds a new template on each access; it matches only non-null items.
    /// </summary>
    public static FuncDataTemplate<LegendItemModel?> LegendItem
    {
        get
        {
            return new FuncDataTemplate<LegendItemModel>(
                legendItem => legendItem is not null,
                BuildLegendItem);
        }
    }

    /// <summary>
    /// Creates new controls on every call, so no two items share a panel.
    /// </summary>
    private static StackPanel BuildLegendItem(LegendItemModel legendItem)
    {
        var stackPanel = new StackPanel { Orientation = Avalonia.Layout.Orientation.Horizontal };

        var color = new LegendColorBoxDynamic()
        {
            Color = new SolidColorBrush(ColorGradient.GetColor(legendItem.ColorDeterminingValue)),
            Margin = new Thickness(0, 4, 8, 0)
        };
        stackPanel.Children.Add(color);

        // The top margin of 8, against the box's 4, sets the text 4 units lower than the box.
        var textBlock = new TextBlock()
        {
            Margin = new Thickness(0, 8, 0, 0),
            VerticalAlignment = VerticalAlignment.Center,
            Text = legendItem.Value
        };
        // These style classes must exist in the loaded styles to take effect.
        textBlock.AddClasses(["normal", "black", "xsmall"]);
        stackPanel.Children.Add(textBlock);

        return stackPanel;
    }
}
