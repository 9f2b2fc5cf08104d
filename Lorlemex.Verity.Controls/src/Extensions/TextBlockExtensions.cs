/*
 * Measures a TextBlock's text by shaping it with the block's font family and font size and
 * returning the shaped run's size. A null Text is measured as an empty string.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.TextFormatting;

namespace Lorlemex.Verity.Controls.Extensions;

public static class TextBlockExtensions
{
    public static Size CalculateTextSize(this TextBlock textBlock)
    {
        var text = textBlock.Text ?? "";
        var fontSize = textBlock.FontSize;

        // Get the typeface from the control
        var typeface = new Typeface(textBlock.FontFamily, FontStyle.Normal, FontWeight.Normal, FontStretch.Normal);

        // Shape the text
        var shapedRun = new ShapedTextRun(
            TextShaper.Current.ShapeText(
                text,
                new TextShaperOptions(typeface.GlyphTypeface, fontSize)),
                new GenericTextRunProperties(typeface, fontSize));

        // Get the bounds
        return shapedRun.Size;
    }
}
