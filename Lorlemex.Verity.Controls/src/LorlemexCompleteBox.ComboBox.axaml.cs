/*
 * Couples a text box and a combo box into a searchable picker over Items. SelectedValue holds the
 * Value of the chosen ItemValueTuple. On key-up the items are searched and the first match is
 * selected. OverwriteSelectedValue writes the selected item's text back into the text box and
 * falls back to the first item. Initialization, loading and pointer presses copy the combo box's
 * selection into SelectedValue.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Lorlemex.Verity.Controls.Models;

namespace Lorlemex.Verity.Controls;

public partial class LorlemexCompleteBox : UserControl
{
    public static readonly StyledProperty<ObservableCollection<ItemValueTuple>> ItemsProperty = AvaloniaProperty.Register<LorlemexCompleteBox, ObservableCollection<ItemValueTuple>>(nameof(Items), []);
    public ObservableCollection<ItemValueTuple> Items
    {
        get => GetValue(ItemsProperty);
        set => SetValue(ItemsProperty, value);
    }

    public static readonly StyledProperty<object?> SelectedValueProperty = AvaloniaProperty.Register<LorlemexCompleteBox, object?>(nameof(SelectedValue));
    public object? SelectedValue
    {
        get => GetValue(SelectedValueProperty);
        set => SetValue(SelectedValueProperty, value);
    }

    public static readonly StyledProperty<string?> HeaderHeaderProperty = AvaloniaProperty.Register<LorlemexCompleteBox, string?>(nameof(Watermark));
    public string? Watermark
    {
        get => GetValue(HeaderHeaderProperty);
        set => SetValue(HeaderHeaderProperty, value);
    }

    /// <summary>
    /// This stays true except while InputBox_KeyUp selects a match. That keeps the combo box's
    /// selection handler from overwriting the text being typed.
    /// </summary>
    private bool _onTextChanged = true;

    public LorlemexCompleteBox() => InitializeComponent();

    protected override void OnPointerPressed(Avalonia.Input.PointerPressedEventArgs e)
    {
        base.OnPointerPressed(e);
        TryUpdateSelectedValue();
    }

    void OnInitialized(object? sender, System.EventArgs e)
    {
        TryUpdateSelectedValue();
        // The combo box selection is read first, so the text box then shows that item, or the
        // first item if none matches.
        OverwriteSelectedValue();
    }

    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);
        var cb = this.FindControl<ComboBox>("cbItems");
        // If the combo box is null, the lifted comparison is false and nothing is copied.
        if (cb?.Items.Count > 0 && cb.SelectedItem is ItemValueTuple selected)
        {
            SelectedValue = selected.Value;
        }
    }

    void InputBox_KeyUp(object? sender, Avalonia.Input.KeyEventArgs e)
    {
        var ib = this.FindControl<TextBox>("tbItems");
        if (ib == null) return;
        if (ib.Text?.Length > 0)
        {
            _onTextChanged = false;
            var cb = this.FindControl<ComboBox>("cbItems");
            if (cb != null) cb.ItemsSource = Items;

            // The first item whose Text contains the typed text, ignoring case, wins. Typing "ab"
            // picks "Tab" if it comes before a later "Abc".
            foreach (ItemValueTuple item in (ObservableCollection<ItemValueTuple>)cb?.ItemsSource!)
            {
                if (item.Text.ToLower().Contains(ib.Text.ToLower()))
                {
                    SelectedValue = item.Value;
                    if (cb != null) cb.SelectedValue = item;
                    break;
                }
            }
            _onTextChanged = true;
            return;
        }

        // Once the text is cleared, a SelectedValue that matches no item is reset to the first
        // item. A valid one is kept while the box stays empty.
        if (!Items.Contains(SelectedItem()))
        {
            OverwriteSelectedValue();
        }
    }

    void ComboBoxDropDown_Changed(object? sender, SelectionChangedEventArgs? e)
    {
        if (_onTextChanged)
        {
            OverwriteSelectedValue();
        }
    }

    void OverwriteSelectedValue()
    {
        var ib = this.FindControl<TextBox>("tbItems");
        if (ib == null) return;

        // The text is cleared first, so an empty Items collection leaves the box blank and
        // SelectedValue untouched.
        ib.Text = string.Empty;

        if (Items.Contains(SelectedItem()))
        {
            ib.Text = SelectedItem()?.Text ?? string.Empty;
        }
        else
        {
            if (Items.Count > 0)
            {
                var item = Items[0];
                SelectedValue = item.Value;
                ib.Text = item.Text;
            }
        }
    }

    void TryUpdateSelectedValue()
    {
        if (Items.Count == 0) return;
        var cb = this.FindControl<ComboBox>("cbItems");
        if (cb?.SelectedItem is ItemValueTuple item)
        {
            SelectedValue = item.Value;
        }
    }

    /// <summary>
    /// A null argument falls back to SelectedValue. object.Equals lets a null value match an item
    /// whose Value is null.
    /// </summary>
    ItemValueTuple? SelectedItem(object? selectedValue = null) => Items.FirstOrDefault(x => object.Equals(x.Value, selectedValue ?? SelectedValue));
}
