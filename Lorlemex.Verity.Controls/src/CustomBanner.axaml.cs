using Avalonia.Controls;

namespace Lorlemex.Verity.Controls;

/// <summary>
/// Plain Alert subtype; unlike Banner it attaches no dismiss command.
/// </summary>
public class CustomBanner : Alert
{
    public CustomBanner()
    {
    }
}
