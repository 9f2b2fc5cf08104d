using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Lorlemex.Verity.Controls.ViewModels;

namespace Lorlemex.Verity.Controls;

public partial class Plate : UserControl
{
    public static readonly StyledProperty<PlateViewModel?> DataContextProperty = AvaloniaProperty.Register<Plate, PlateViewModel?>(nameof(PlateViewModel));
    public PlateViewModel? PlateViewModel
    {
        get => GetValue(DataContextProperty);
        set => SetValue(DataContextProperty, value);
    }

    public Plate()
    {
        InitializeComponent();
        // The control's content uses the control as its data context, so XAML bindings resolve against the PlateViewModel
        // property on this control.
        if (Content is Control content)
            content.DataContext = this;
    }
}
