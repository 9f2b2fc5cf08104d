/*
 * Draws three horizontal lines on the left and a left-pointing chevron on the right in a 24-unit
 * square, stroked with the brush given to DrawImage over a TransparentBrush rectangle that keeps
 * the bounds at the full square.
 */
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class CollapseIcon : IconBase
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
        
        // Used only for the chevron, whose tip at (16.67, 12) lines up with the middle line and
        // whose arms reach 2.67 units up and down from it.
        var thinPen = new Pen
        {
            Brush     = brush,
            Thickness = 1.25,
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
                        // Each line runs from x 2 to 12; the lines sit at y 12, 6 and 18 in that
                        // drawing order, six units apart.
                        Geometry = StreamGeometry.Parse("F1 M2 11.9995L12 11.9995"),
                        Pen      = defaultPen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M2 5.99951L12 5.99951"),
                        Pen      = defaultPen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M2 17.9995L12 17.9995"),
                        Pen      = defaultPen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M19.333 14.666L16.6663 11.9993L19.333 9.33268"),
                        Pen      = thinPen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1M0,0L24,0L24,24L0,24z"),
                        Brush    = TransparentBrush,
                    },
                },
            },
        };
    }
}
