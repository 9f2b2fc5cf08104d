/*
 * Draws a checkmark in a 16-unit square with the brush given to DrawImage, as one stroked
 * three-point path over a TransparentBrush rectangle that fixes the drawing's bounds to the full
 * square.
 */
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class CheckmarkIcon : IconBase
{
    protected override DrawingImage DrawImage(IBrush brush)
    {
        // Round caps and joins reach the 1-unit half-width past the path ends, so the stroke spans
        // x 3.67 to 12.33, still inside the 16-unit box.
        var defaultPen = new Pen
        {
            Brush = brush,
            Thickness = 2.0,
            LineCap = PenLineCap.Round,
            LineJoin = PenLineJoin.Round,
            MiterLimit = 4.0,
        };
        return new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection
                {
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(
                            "F1 M4.66699 7.3335L7.33366 10.0002L11.3337 5.3335"
                        ),
                        Pen = defaultPen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(
                            "F1M0,0L16,0L16,16L0,16z"
                        ),
                        Brush = TransparentBrush,
                    },
                },
            },
        };
    }
}
