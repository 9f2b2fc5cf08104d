using Avalonia.Controls;

namespace Lorlemex.Verity.Controls;

/// <summary>
/// Adds no behaviour over RadioButton; only the type itself differs.
/// </summary>
public class CompoundRadioButton : RadioButton
{
    public CompoundRadioButton()
    {
    }
}
