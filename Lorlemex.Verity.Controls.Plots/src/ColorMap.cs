/*
 * Maps a heatmap position to a color: the lower half walks the white-to-blue gradient, the upper
 * half walks white-to-red, and the exact midpoint returns a fixed light gray.
 */
using ScottPlot;
using Lorlemex.Verity.Controls.Common;

namespace Lorlemex.Verity.Controls.Plots;

/// This class defines the color gradients to use when rendering heatmaps.
public class ColorMap : IColormap
{
    public Color GetColor(double position) {
        // Rescales 0..1 to -1..1; for example, 0.25 becomes -0.5 and picks the middle of the blue
        // gradient.
        position = position * 2 - 1;
        if (position < 0) {
            var index = (int)(Math.Abs(position) * (ColorGradient.WhiteToBlue.Length - 1));
            return ToColor(ColorGradient.WhiteToBlue[index]);
        }

        if (position > 0) {
            var index = (int)(position * (ColorGradient.WhiteToRed.Length - 1));
            return ToColor(ColorGradient.WhiteToRed[index]);
        }

        return new Color(239, 242, 245, 255);
    }

    private static Color ToColor(int packedBytes) {
        byte[] bytes = BitConverter.GetBytes(packedBytes);
        // With little-endian byte order, byte 0 is the lowest, so a packed 0xRRGGBB splits into
        // red, green and blue.
        return new Color(bytes[2], bytes[1], bytes[0], 255);
    }

    public string Name => "Verity";
}
