/*
 * Draws a 24 by 24 heat-map glyph: a rectangular frame holding a grid of small dashes, with some
 * cells marked and others left empty. One pen strokes everything in the caller's brush. The frame
 * and each dash are separate GeometryDrawings, and a transparent square last in the list fixes the
 * bounds.
 */
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class HeatMapIcon : IconBase
{
    protected override Avalonia.Media.DrawingImage DrawImage(IBrush brush)
    {
        // One pen serves all 13 strokes, so changing its width changes both the frame and the cell
        // size.
        var pen = new Pen
        {
            Brush = brush,
            Thickness = 1.5,
            LineJoin = PenLineJoin.Round,
            MiterLimit = 4
        };
        // The dashes fall on a 5 by 4 grid. Their right ends sit at x 8.23, 10.73, 13.23, 15.73
        // and 18.23, 2.5 apart, and the rows sit at y 8.25, 10.74, 13.23 and 15.72, about 2.49
        // apart. Twelve of the 20 positions are filled; to mark another, add a horizontal path 1.5
        // long that ends on a grid point.
        return new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection
                {
                    new GeometryDrawing
                    {
                        // The frame spans x 5.04 to 19.54 and y 5.75 to 18.25, which is 14.5 by
                        // 12.5. Each dash that follows is 1.5 long, the same as the pen width, so
                        // it shows as a small square cell about 1.5 on a side.
                        Geometry = StreamGeometry.Parse("F1 M5.03662 5.75L19.5366 5.75L19.5366 18.25L5.03662 18.25L5.03662 5.75Z"),
                        Pen = pen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M8.23096 8.25146L6.73096 8.25146"),
                        Pen = pen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M8.23096 13.23L6.73096 13.23"),
                        Pen = pen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M10.731 8.25146L9.23096 8.25146"),
                        Pen = pen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M10.731 13.23L9.23096 13.23"),
                        Pen = pen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M10.731 15.7192L9.23096 15.7192"),
                        Pen = pen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M13.231 8.25146L11.731 8.25146"),
                        Pen = pen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M13.231 10.7407L11.731 10.7407"),
                        Pen = pen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M15.731 13.23L14.231 13.23"),
                        Pen = pen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M15.731 15.7192L14.231 15.7192"),
                        Pen = pen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M18.231 8.25146L16.731 8.25146"),
                        Pen = pen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M18.231 10.7407L16.731 10.7407"),
                        Pen = pen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M18.231 15.7192L16.731 15.7192"),
                        Pen = pen,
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
