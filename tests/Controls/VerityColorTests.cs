/*
 * Checks the colour enumeration's extensions: the resource key built from a value, the
 * ArgumentException for a value outside the enumeration, and that every value resolves in the
 * loaded theme.
 */
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Lorlemex.Verity.Controls.Enumerations;
using Lorlemex.Verity.Controls.Extensions;

namespace Lorlemex.NpxMap.Tests.Controls;

public class VerityColorTests
{
    [Theory]
    [InlineData(VerityColor.Blue300, "Blue/300")]
    public void ResourceKeyIsTheColourNameWithItsShade(VerityColor color, string key)
    {
        Assert.Equal(key, color.GetResourceKey());
    }

    [Fact]
    public void UnknownColourHasNoResourceKey()
    {
        Assert.Throws<ArgumentException>(() => ((VerityColor)999).GetResourceKey());
    }

    [AvaloniaFact]
    public void EveryColourIsFoundInTheLibraryTheme()
    {
        foreach (var color in Enum.GetValues<VerityColor>())
        {
            // For each value, the colour and the brush found for it must agree.
            Assert.Equal(color.GetAvaloniaColor(), color.GetSolidColorBrush().Color);
        }

        Assert.Equal(Color.Parse("#154D7A"), VerityColor.Blue600.GetAvaloniaColor());
        // White resolves to white although red is passed as the fallback.
        Assert.Equal(Colors.White, VerityColor.White.GetAvaloniaColor(Colors.Red));
    }
}
