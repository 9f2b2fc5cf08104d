/*
 * An empty ContentControl subclass that declares no members of its own.
 */
using Avalonia.Controls;

namespace Lorlemex.Verity.Controls;

public class LegendColorBoxStriped : ContentControl
{
}
