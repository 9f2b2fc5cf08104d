/*
 * Draws an X in a 16-unit square with the brush given to DrawImage, over a TransparentBrush
 * rectangle that keeps the bounds at the full square.
 */
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class CloseIcon : IconBase
{
    protected override DrawingImage DrawImage(IBrush brush)
    {
        var defaultPen = new Pen
        {
            Brush     = brush,
            Thickness = 1.5,
            LineJoin  = PenLineJoin.Miter,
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
                        // Two subpaths, one per diagonal, each spanning 6.44 units on both axes
                        // and crossing at (8, 8), the square's centre; with no shared point the
                        // miter join never applies.
                        Geometry = StreamGeometry.Parse(
                            "F1 M11.219 4.78096L4.78105 11.2189M4.78105 4.78096L11.219 11.2189"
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
