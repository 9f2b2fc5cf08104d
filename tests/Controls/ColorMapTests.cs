using Lorlemex.Verity.Controls.Common;
using Lorlemex.Verity.Controls.Plots;

namespace Lorlemex.NpxMap.Tests.Controls;

/// <summary>
/// The heat map's ColorMap and the plate wells' ColorGradient: white in the middle, blue below,
/// red above.
/// </summary>
public class ColorMapTests
{
    [Theory]
    [InlineData(0.25, 0x5D, 0xA7, 0xE3)]  // -0.5: WhiteToBlue[24]
    [InlineData(0.5, 239, 242, 245)]      // the fixed neutral
    [InlineData(0.75, 0xFE, 0x78, 0x68)]  // 0.5: WhiteToRed[24]
    public void HeatMapColourFollowsThePositionFromBlueToRed(double position, int red, int green, int blue)
    {
        var color = new ColorMap().GetColor(position);

        Assert.Equal((red, green, blue, 255), ((int)color.Red, (int)color.Green, (int)color.Blue, (int)color.Alpha));
    }

    [Theory]
    [InlineData(0.0, "#FCFCFF")]
    [InlineData(-7.0, "#154D7A")]
    [InlineData(0.5, "#FE7868")]
    public void PlateWellColourIsClampedToTheGradients(double value, string expected)
    {
        Assert.Equal(Avalonia.Media.Color.Parse(expected), ColorGradient.GetColor(value));
    }
}
