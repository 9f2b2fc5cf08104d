using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace Lorlemex.Verity.Controls;

/// <summary>
/// Content frame for a quality-check view, with a header, text in the top-right corner and scroll
/// bars around the content.
/// </summary>
public class QcViewBase : ContentControl
{
    /// <summary>
    /// Both texts default to empty strings, so an unset header renders as blank text.
    /// </summary>
    public static readonly StyledProperty<string> HeaderProperty =
        AvaloniaProperty.Register<QcViewBase, string>(nameof(Header), "");

    public string Header
    {
        get => GetValue(HeaderProperty);
        set => SetValue(HeaderProperty, value);
    }

    public static readonly StyledProperty<string> TopRightTextProperty =
        AvaloniaProperty.Register<QcViewBase, string>(nameof(TopRightText), "");

    public string TopRightText
    {
        get => GetValue(TopRightTextProperty);
        set => SetValue(TopRightTextProperty, value);
    }

    /// <summary>
    /// Both scroll bars default to Auto, which shows a bar only when the content overflows in that
    /// direction.
    /// </summary>
    public static readonly StyledProperty<ScrollBarVisibility> HorizontalScrollBarVisibilityProperty =
        AvaloniaProperty.Register<QcViewBase, ScrollBarVisibility>(
            nameof(HorizontalScrollBarVisibility), ScrollBarVisibility.Auto);

    public ScrollBarVisibility HorizontalScrollBarVisibility
    {
        get => GetValue(HorizontalScrollBarVisibilityProperty);
        set => SetValue(HorizontalScrollBarVisibilityProperty, value);
    }

    public static readonly StyledProperty<ScrollBarVisibility> VerticalScrollBarVisibilityProperty =
        AvaloniaProperty.Register<QcViewBase, ScrollBarVisibility>(
            nameof(VerticalScrollBarVisibility), ScrollBarVisibility.Auto);

    public ScrollBarVisibility VerticalScrollBarVisibility
    {
        get => GetValue(VerticalScrollBarVisibilityProperty);
        set => SetValue(VerticalScrollBarVisibilityProperty, value);
    }
}
