using Avalonia;
using Avalonia.Controls;

namespace Lorlemex.Verity.Controls;

public class CompoundRadioButtonContainer : ContentControl
{
    public CompoundRadioButtonContainer()
    {
        // Set as a local value, so it outranks any style setter for CornerRadius.
        CornerRadius = new CornerRadius(24);
    }
}
