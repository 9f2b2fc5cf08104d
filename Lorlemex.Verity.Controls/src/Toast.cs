using Avalonia;

namespace Lorlemex.Verity.Controls;

/// <summary>
/// An alert that adds a title and an identifier for one message.
/// </summary>
public class Toast : Alert
{
    public static readonly StyledProperty<string> TitleProperty =
        AvaloniaProperty.Register<Toast, string>(name: nameof(Title), defaultValue: "Default title");

    public string Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    /// <summary>
    /// Toaster reads this identifier from the pointer event's sender to tell the view model which
    /// message the pointer is over.
    /// </summary>
    public static readonly StyledProperty<Guid> IdProperty =
        AvaloniaProperty.Register<Toast, Guid>(name: nameof(Id));


    public Guid Id
    {
        get => GetValue(IdProperty);
        set => SetValue(IdProperty, value);
    }
}
