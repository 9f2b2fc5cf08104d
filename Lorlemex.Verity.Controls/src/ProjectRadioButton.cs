using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class ProjectRadioButton : RadioButton
{
    /// <summary>
    /// Label text shown on the button; it is "Product" until another value is set.
    /// </summary>
    public static readonly StyledProperty<string> TextProperty =
        AvaloniaProperty.Register<ProjectRadioButton, string>(name: nameof(Text), defaultValue: "Product");

    public string Text
    {
        get => GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }
}
