/*
 * Content control with a brush-valued Color styled property that templates and styles can read and
 * bind.
 */
using Avalonia.Controls;
using Avalonia;
using Avalonia.Media;
using Avalonia.Data;
using Avalonia.Threading;

namespace Lorlemex.Verity.Controls;

public class LegendColorCircleDynamic : ContentControl
{
    /// <summary>
    /// Defaults to opaque white; bindings without an explicit mode only flow from source to
    /// control.
    /// </summary>
    public static readonly StyledProperty<IBrush> ColorProperty =
        AvaloniaProperty.Register<LegendColorCircleDynamic, IBrush>(
            nameof(Color),
            new SolidColorBrush(Colors.White, 1),
            defaultBindingMode: BindingMode.OneWay);

    public IBrush Color
    {
        get => GetValue(ColorProperty);
        set => SetValue(ColorProperty, value);
    }
}
