using Avalonia;
using Avalonia.Controls.Primitives;

namespace Lorlemex.Verity.Controls;

/// <summary>
/// Placeholder laid over the wells of a plate with no content: a title and lines of text. PlateType
/// is the name of a PlateType member; Plate sizes its PlateLayout or PlateData panel.
/// </summary>
public class EmptyPlateDynamic : TemplatedControl
{
    public static readonly StyledProperty<string> TitleProperty =
        AvaloniaProperty.Register<EmptyPlateDynamic, string>(nameof(Title), "");

    public static readonly StyledProperty<List<string>> TextRowsProperty =
        AvaloniaProperty.Register<EmptyPlateDynamic, List<string>>(nameof(TextRows), []);

    public static readonly StyledProperty<string> PlateTypeProperty =
        AvaloniaProperty.Register<EmptyPlateDynamic, string>(nameof(PlateType), "");

    public string Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public List<string> TextRows
    {
        get => GetValue(TextRowsProperty);
        set => SetValue(TextRowsProperty, value);
    }

    public string PlateType
    {
        get => GetValue(PlateTypeProperty);
        set => SetValue(PlateTypeProperty, value);
    }
}
