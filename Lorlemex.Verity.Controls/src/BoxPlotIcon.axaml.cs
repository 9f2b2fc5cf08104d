/*
 * Draws a box plot in a 24-unit square with the brush given to DrawImage: a box, a whisker line
 * above and below it, and a thinner vertical line through its middle.
 */
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class BoxPlotIcon : IconBase
{
    /// <summary>
    /// Builds new pens and parses every path on each call; each pen is shared by several children,
    /// so changing one pen restyles every shape that uses it.
    /// </summary>
    protected override DrawingImage DrawImage(IBrush brush)
    {
        var defaultPen = new Pen
        {
            Brush = brush,
            Thickness = 1.5,
            LineJoin = PenLineJoin.Miter,
            MiterLimit = 4.0,
        };
        
        // Used only for the vertical line at x 12.02, which runs from y 6 to 18, crossing both box
        // edges but stopping about 0.75 short of each whisker.
        var thinPen = new Pen
        {
            Brush = brush,
            Thickness = 1.25,
            LineJoin = PenLineJoin.Miter,
            MiterLimit = 4.0,
        };
        
        // The last child, a full 0–24 square filled with TransparentBrush, sets the drawing's
        // bounds, so the image keeps its 24-unit size and origin whatever the strokes cover.
        return new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection
                {
                    new GeometryDrawing
                    {
                        // The box runs from (6.75, 8.75) to (17.25, 15.25); its square corners
                        // give a miter ratio of about 1.41, under the limit of 4, so they stay
                        // sharp.
                        Geometry = StreamGeometry.Parse("F1 M6.75 8.74951L17.25 8.74951L17.25 15.2495L6.75 15.2495L6.75 8.74951Z"),
                        Pen = defaultPen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M6.03711 5.24951L18.0004 5.24951"),
                        Pen = defaultPen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M6.03711 18.7395L18.0004 18.7395"),
                        Pen = defaultPen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M12.0176 5.99951L12.0176 17.9995"),
                        Pen = thinPen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1M0,0L24,0L24,24L0,24z"),
                        Brush = TransparentBrush,
                    },
                },
            },
        };
    }
}
