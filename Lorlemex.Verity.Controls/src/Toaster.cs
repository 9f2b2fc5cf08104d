using System;
using System.Collections.ObjectModel;
using Avalonia;
using Avalonia.Controls;

namespace Lorlemex.Verity.Controls;

public partial class Toaster : UserControl
{
    public static readonly StyledProperty<ObservableCollection<ToastMessage>?> ToastMessagesProperty = AvaloniaProperty.Register<Toaster, ObservableCollection<ToastMessage>?>(nameof(ToastMessages));
    public ObservableCollection<ToastMessage>? ToastMessages
    {
        get => GetValue(ToastMessagesProperty);
        set => SetValue(ToastMessagesProperty, value);
    }
    public Toaster()
    {
        InitializeComponent();

        Loaded += OnLoaded;
    }

    /// <summary>
    /// Once loaded, if no data context is present, bindings in the control's XAML resolve against its own ToastMessages property.
    /// </summary>
    private void OnLoaded(object? sender, EventArgs e) => DataContext ??= this;
}
