/*
 * Draws a scatter plot in a 24-unit square with the brush given to DrawImage: a diagonal line from
 * top right to bottom left and eight short dashes that mark points, over a TransparentBrush
 * rectangle that keeps the bounds at the full square.
 */
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class CorrelationAssayIcon : IconBase
{
    protected override DrawingImage DrawImage(IBrush brush)
    {
        // One pen draws every shape; each dash is 1.5 long, stroked 1.5 thick with the pen's
        // default flat ends, so it renders as a 1.5 by 1.5 square dot.
        var defaultPen = new Pen
        {
            Brush = brush,
            Thickness = 1.5,
            LineJoin = PenLineJoin.Miter,
            MiterLimit = 4.0,
        };
        // Each dash is its own child, so adding or moving a point means adding or editing one
        // child that uses the same pen.
        return new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection
                {
                    new GeometryDrawing
                    {
                        // The line follows y = 24 − x. Four dashes lie above it and four below;
                        // for example the dash at y 12.69, centred at x 6.69, is above, since the
                        // line there is at y 17.31.
                        Geometry = StreamGeometry.Parse("F1 M20 4L4 20"),
                        Pen = defaultPen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(
                            "F1 M7.44019 12.6938L5.94019 12.6938"
                        ),
                        Pen = defaultPen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(
                            "F1 M11.9402 16.6938L10.4402 16.6938"
                        ),
                        Pen = defaultPen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(
                            "F1 M9.44019 7.69385L7.94019 7.69385"
                        ),
                        Pen = defaultPen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(
                            "F1 M13.5598 7.30591L12.0598 7.30591"
                        ),
                        Pen = defaultPen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(
                            "F1 M18.0598 10.9778L16.5598 10.9778"
                        ),
                        Pen = defaultPen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(
                            "F1 M10.4402 10.6938L8.94019 10.6938"
                        ),
                        Pen = defaultPen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(
                            "F1 M14.9402 14.6938L13.4402 14.6938"
                        ),
                        Pen = defaultPen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(
                            "F1 M18.0598 14.0588L16.5598 14.0588"
                        ),
                        Pen = defaultPen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(
                            "F1M0,0L24,0L24,24L0,24z"
                        ),
                        Brush = TransparentBrush,
                    },
                },
            },
        };
    }
}
