/*
 * Adds one styled property, Color, a brush that fills the box and defaults to white.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class LegendColorBoxDynamic : ContentControl
{
    #region Properties

    /// <summary>
    /// The white brush is created once here, so every instance without its own Color shares it.
    /// </summary>
    public static readonly StyledProperty<IBrush> ColorProperty =
        AvaloniaProperty.Register<LegendColorBoxDynamic, IBrush>(nameof(Color), new SolidColorBrush(Colors.White));

    /// <summary>
    ///     Fill of the color box
    /// </summary>
    public IBrush Color
    {
        get => GetValue(ColorProperty);
        set => SetValue(ColorProperty, value);
    }
    #endregion
}
