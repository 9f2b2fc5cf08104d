/*
 * An autocomplete dropdown: a text box filters ItemsSource by case-insensitive substring and shows
 * the matches in a list inside a popup. A two-way SelectedItem holds the committed choice and is
 * shown as the text box watermark. Typing opens the popup and refilters the list. Enter or a click
 * on an item commits the highlighted item and clears the typed text, while Escape, losing focus or
 * closing the popup discard it. IsDropDownOpen and the popup state are kept in step in both
 * directions: the property change handler opens or closes the popup, and the popup's opened and
 * closed events write the property back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Lorlemex.Verity.Controls.Converters;
using Lorlemex.Verity.Controls.Extensions;

namespace Lorlemex.Verity.Controls;

public partial class LorlemexCompleteBox : UserControl
{
    public static readonly StyledProperty<int> MaxLengthProperty =
        AvaloniaProperty.Register<LorlemexCompleteBox, int>(nameof(MaxLength));
    /// <summary>
    /// Two-way by default, so choices made with Enter, clicks or arrow keys flow back to the bound
    /// source.
    /// </summary>
    public static readonly StyledProperty<object?> SelectedItemProperty =
        AvaloniaProperty.Register<LorlemexCompleteBox, object?>(nameof(SelectedItem), defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);
    public static readonly StyledProperty<IEnumerable?> ItemsSourceProperty =
        AvaloniaProperty.Register<LorlemexCompleteBox, IEnumerable?>(nameof(ItemsSource));
    public new static readonly StyledProperty<bool> IsDropDownOpenProperty =
        AvaloniaProperty.Register<LorlemexCompleteBox, bool>(nameof(IsDropDownOpen));
    public static readonly DirectProperty<LorlemexCompleteBox, string?> SearchTextProperty =
        AvaloniaProperty.RegisterDirect<LorlemexCompleteBox, string?>(
            nameof(SearchText),
            o => o.SearchText);
    
    public int MaxLength
    {
        get => GetValue(MaxLengthProperty);
        set => SetValue(MaxLengthProperty, value);
    }
    public object? SelectedItem
    {
        get => GetValue(SelectedItemProperty);
        set
        {
            SetValue(SelectedItemProperty, value);
            // Runs after SetValue has raised the class handler, so when the CLR setter is used,
            // the value is shown and selected even if the filtered list does not contain it.
            TextBox.Watermark = value?.ToString();
            ListBox.SelectedItem = value;
        }
    }

    public IEnumerable? ItemsSource
    {
        get => GetValue(ItemsSourceProperty);
        set
        {
            SetValue(ItemsSourceProperty, value);
            ListBox.ItemsSource = value;
        }
    }

    public new bool IsDropDownOpen
    {
        get => GetValue(IsDropDownOpenProperty);
        set => SetValue(IsDropDownOpenProperty, value);
    }
    private string? _searchText = "";
    /// <summary>
    /// Reads never return null, and the private setter raises the direct property change.
    /// </summary>
    public string SearchText { get => _searchText ?? ""; private set => SetAndRaise(SearchTextProperty, ref _searchText, value); }

    static LorlemexCompleteBox()
    {
        ItemsSourceProperty.Changed.AddClassHandler<LorlemexCompleteBox>((x, e) => x.OnItemsSourcePropertyChanged(e));
        SelectedItemProperty.Changed.AddClassHandler<LorlemexCompleteBox>((x, e) => x.OnSelectedItemPropertyChanged(e));
        IsDropDownOpenProperty.Changed.AddClassHandler<LorlemexCompleteBox>((x, e) => x.OnIsDropDownOpenPropertyChanged(e));
    }

    public LorlemexCompleteBox()
    {
        InitializeComponent();
        // Tunnel routing reaches this handler before the text box handles the press itself, so
        // every click on the text box toggles the popup.
        TextBox.AddHandler(PointerPressedEvent, TextBox_OnPointerPressed, RoutingStrategies.Tunnel);
    }

    private void OnIsDropDownOpenPropertyChanged(AvaloniaPropertyChangedEventArgs e)
    {
        // A null new value counts as closed, and the popup is touched only when its state differs.
        if (Popup.IsOpen != (bool?)e.NewValue)
        {
            Popup.IsOpen = (bool?)e.NewValue == true;
        }
    }

    private void OnItemsSourcePropertyChanged(AvaloniaPropertyChangedEventArgs e)
    {
        // A new source is refiltered with the current text, and then its first item replaces any
        // previous selection, or null if the source is empty.
        UpdateListBoxItems(FilterItems(e.NewValue as IEnumerable));
        SelectedItem = ItemsSource?.Cast<object>().FirstOrDefault();
        SetPopupWidth();
    }

    private void OnSelectedItemPropertyChanged(AvaloniaPropertyChangedEventArgs e)
    {
        // Matches by reference against the displayed, possibly filtered list, so a value that is
        // absent leaves nothing highlighted and clears the watermark.
        ListBox.SelectedItem = ListBox.ItemsSource?.Cast<object>().FirstOrDefault(i => i == e.NewValue);
        TextBox.Watermark = ListBox.SelectedItem?.ToString();
    }

    /// <summary>
    /// The popup grows to the widest measured item text, starting from the control's own width. For
    /// example, with Width 200, an item measuring 250 with padding gives 250, while a widest item
    /// of 170 leaves 200, which is within 0.1 of Width, so NaN lets the popup size automatically.
    /// </summary>
    private void SetPopupWidth()
    {
        var maxWidth = double.IsFinite(Width) ? Width : 0;
        if (ItemsSource == null)
        {
            // With no source, the popup copies Width, which may itself be NaN.
            Popup.Width = Width;
            return;
        }
        foreach (object? o in ItemsSource)
        {
            var text = o.ToString();
            var converter = CompleteBoxItemConverter.GetTextBlock();
            converter.Text = text;
            var width = converter.CalculateTextSize().Width + converter.Padding.Left + converter.Padding.Right + 12;//padding + borders & icon size + everything margin
            if (width > maxWidth)
            {
                maxWidth = width;
            }
        }
        Popup.Width = (Math.Abs(maxWidth - Width) < 0.1) ? double.NaN : maxWidth;
    }

    private void UpdateListBoxItems(IEnumerable? items)
    {
        List<object>? objects = items?.Cast<object>().ToList();
        ListBox.ItemsSource = null;
        ListBox.ItemsSource = objects;
        // The border is hidden when nothing matches, and a null list also counts as empty.
        PopupBorder.IsVisible = (objects?.Any()).GetValueOrDefault();
        // Keeps the highlight on the same item if it survives filtering. For example, text "ap"
        // over [apple, grape, pear] gives [apple, grape], so a highlighted grape moves to index 1.
        // Otherwise the first item is highlighted.
        if (objects != null && ListBox.SelectedItem != null && objects.Contains(ListBox.SelectedItem))
        {
            ListBox.SelectedIndex = objects.IndexOf(ListBox.SelectedItem);
        }
        else
        {
            ListBox.SelectedIndex = 0;
        }
    }
    
    private void TextBox_OnTextChanged(object? sender, TextChangedEventArgs e)
    {
        if (TextBox.Text != null)
        {
            SearchText = TextBox.Text ?? "";
        }
        // Null text, which the clearing paths set, closes the popup and leaves SearchText
        // unchanged. Any non-null text, even empty, opens it.
        Popup.IsOpen = TextBox.Text != null;
        UpdateListBoxItems(FilterItems(ItemsSource));
    }

    private IEnumerable? FilterItems(IEnumerable? items)
    {
        if (items == null || string.IsNullOrEmpty(TextBox.Text))
        {
            return items;
        }
        // Items whose ToString is null never match.
        return items.Cast<object>().Where(item => item.ToString()?.ToLowerInvariant().Contains(TextBox.Text!.ToLowerInvariant()) ?? false);
    }

    private void InputElement_OnLostFocus(object? sender, RoutedEventArgs e)
    {
        TextBox.Text = null;
        Popup.IsOpen = false;
    }

    /// <summary>
    /// Marking the wheel event handled stops it from bubbling to parents such as an enclosing
    /// scroll viewer.
    /// </summary>
    protected override void OnPointerWheelChanged(PointerWheelEventArgs e)
    {
        base.OnPointerWheelChanged(e);
        e.Handled = true;
    }

    private void InputElement_OnKeyDown(object? sender, KeyEventArgs e)
    {
        switch (e.Key)
        {
            // Enter commits only when the popup is open with a highlighted item. Otherwise it just
            // toggles the popup.
            case Key.Enter:
            {
                //on enter save selected value and toggle the popup
                if (ListBox.SelectedItem != null && Popup.IsOpen)
                {
                    SelectedItem = ListBox.SelectedItem ?? ItemsSource?.Cast<object>().FirstOrDefault();
                    TextBox.Text = null;
                    Popup.IsOpen = false;
                    break;
                }
                Popup.IsOpen = !Popup.IsOpen;
                break;
            }
            case Key.Escape:
            {
                //on escape close
                TextBox.Text = null;
                Popup.IsOpen = false;
                break;
            }
            case Key.Down:
            {
                // With the popup closed, the highlight is first synced to the committed item, and
                // the step then commits at once, so the arrows cycle the value without opening the
                // list. With it open, they only move the highlight. They stop at either end.
                if (!Popup.IsOpen && ListBox.ItemsSource != null && SelectedItem != null)
                {
                    ListBox.SelectedIndex = ListBox.ItemsSource.Cast<object>().ToList().IndexOf(SelectedItem);
                }
                if (ListBox.SelectedIndex < ListBox.Items.Count-1 )
                {
                    ListBox.SelectedIndex++;
                    if (!Popup.IsOpen && ListBox.SelectedItem != null)
                    {
                        SelectedItem = ListBox.SelectedItem;
                    }
                }
                break;
            }
            case Key.Up:
            {
                if (!Popup.IsOpen && ListBox.ItemsSource != null && SelectedItem != null)
                {
                    ListBox.SelectedIndex = ListBox.ItemsSource.Cast<object>().ToList().IndexOf(SelectedItem);
                }
                if (ListBox.SelectedIndex > 0)
                {
                    ListBox.SelectedIndex--;
                    if (!Popup.IsOpen && ListBox.SelectedItem != null)
                    {
                        SelectedItem = ListBox.SelectedItem;
                    }
                }
                break;
            }
        }
    }

    private void InputElement_OnPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        if (sender is not Control control)
        {
            return;
        }

        // The sender's DataContext is the clicked item. Only items in the full ItemsSource are
        // committed, and focus then returns to the text box.
        if (ItemsSource != null && ItemsSource.Cast<object>().Contains(control.DataContext))
        {
            SelectedItem = control.DataContext;
            TextBox.Text = null;
            TextBox.Focus();
        }
    }

    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);
        // Measured once on load, so that the list is at least as wide as the text box.
        ListBox.MinWidth = TextBox.Bounds.Width;
    }

    private void Popup_OnOpened(object? sender, EventArgs e)
    {
        // Mirrors the open state back, then scrolls the committed item into view if the current
        // list holds it. Otherwise the first item is highlighted.
        IsDropDownOpen = true;
        //select scrollintoview
        if (ListBox.ItemsSource != null)
        {
            if (SelectedItem != null && ListBox.ItemsSource.Cast<object>().Contains(SelectedItem))
            {
                ListBox.SelectedIndex = ListBox.ItemsSource.Cast<object>().ToList().IndexOf(SelectedItem);
                if (ListBox.SelectedItem != null)
                {
                    ListBox.ScrollIntoView(ListBox.SelectedItem);
                    return;
                }
            }
        }

        ListBox.SelectedIndex = 0;
    }
    
    private void TextBox_OnPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        Popup.IsOpen = !Popup.IsOpen;
    }

    private void Popup_OnClosed(object? sender, EventArgs e)
    {
        IsDropDownOpen = false;
        SearchText = "";
        // If the text was non-null, this re-runs TextBox_OnTextChanged. That keeps the popup
        // closed and refilters with no text, which restores the full list.
        TextBox.Text = null;
    }
}
