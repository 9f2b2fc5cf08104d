using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

///<summary>
/// A slim card header with no rounded corners and a plus icon. No text per default.
/// Use this header if you want a flat card.
/// Recommended to set the corner radius in the resource file to 0.
/// </summary>
public class PlusIconHeader : ContentControl
{
}
