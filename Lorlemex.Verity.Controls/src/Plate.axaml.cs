using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Lorlemex.Verity.Controls;

public partial class Plate : UserControl
{
    public static readonly StyledProperty<bool> HideSampleTypeProperty = AvaloniaProperty.Register<Plate, bool>(nameof(HideSampleType));

    public bool HideSampleType
    {
        get => GetValue(HideSampleTypeProperty);
        set => SetValue(HideSampleTypeProperty, value);
    }

    public Plate()
    {
        InitializeComponent();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Adds or removes the "hide-sample-type" class, which the plate's styles match to hide
        // both the SampleTypeShort and SampleTypeFull labels, however the value was set.
        if (change.Property == HideSampleTypeProperty)
        {
            if (change.GetNewValue<bool>())
            {
                Classes.Add("hide-sample-type");
            }
            else
            {
                Classes.Remove("hide-sample-type");
            }
        }
    }
}
