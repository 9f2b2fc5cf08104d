using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

/// <summary>
/// Button subclass showing a title and a description; text and size have defaults, while both
/// colour brushes default to null.
/// </summary>
public class Card : Button
{
    public static readonly StyledProperty<string> TitleProperty = AvaloniaProperty.Register<Card, string>(
        "Title",
        defaultValue: "Title",
        defaultBindingMode: Avalonia.Data.BindingMode.OneWay);
    
    public static readonly StyledProperty<string> DescriptionProperty = AvaloniaProperty.Register<Card, string>(
        "Description",
        defaultValue: "Description",
        defaultBindingMode: Avalonia.Data.BindingMode.OneWay);
    
    /// <summary>
    /// CardWidth and CardHeight default to 388 by 160 and are floats, unlike the doubles used by
    /// Width and Height.
    /// </summary>
    public static readonly StyledProperty<float> CardWidthProperty = AvaloniaProperty.Register<Card, float>(
        "Width",
        defaultValue: 388f,
        defaultBindingMode: Avalonia.Data.BindingMode.OneWay);
    
    public static readonly StyledProperty<float> CardHeightProperty = AvaloniaProperty.Register<Card, float>(
        "Height",
        defaultValue: 160f,
        defaultBindingMode: Avalonia.Data.BindingMode.OneWay);
    
    /// <summary>
    /// No default value, so TitleColor and DescriptionColor stay null until set.
    /// </summary>
    public static readonly StyledProperty<IBrush?> TitleColorProperty = AvaloniaProperty.Register<Card, IBrush?>(
        "TitleColor",
        defaultBindingMode: Avalonia.Data.BindingMode.OneWay);
    
    public static readonly StyledProperty<IBrush?> DescriptionColorProperty = AvaloniaProperty.Register<Card, IBrush?>(
        "DescriptionColor",
        defaultBindingMode: Avalonia.Data.BindingMode.OneWay);
    
    public string Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string Description
    {
        get => GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public float CardWidth
    {
        get => GetValue(CardWidthProperty);
        set => SetValue(CardWidthProperty, value);
    }
    
    public float CardHeight
    {
        get => GetValue(CardHeightProperty);
        set => SetValue(CardHeightProperty, value);
    }
    
    public IBrush? TitleColor
    {
        get => GetValue(TitleColorProperty);
        set => SetValue(TitleColorProperty, value);
    }
    
    public IBrush? DescriptionColor
    {
        get => GetValue(DescriptionColorProperty);
        set => SetValue(DescriptionColorProperty, value);
    }
}
