/*
 * Draws a 24-by-24 vector icon with the brush passed to DrawImage: a rounded-bottom tube with a
 * cross band and a wider rim, and beside it two arrows, the upper pointing left and the lower
 * pointing right. IconBase decides when DrawImage runs, and each call builds new pens and parses
 * every path again.
 */
using Avalonia.Collections;
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class SampleControlVariationIcon : IconBase
{
    protected override DrawingImage DrawImage(IBrush brush)
    {
        var pen = new Pen
        {
            Brush = brush,
            Thickness = 1.5,
            LineJoin = PenLineJoin.Miter,
            MiterLimit = 4
        };

        // penBold is 1.25 thick, thinner than pen's 1.5, and strokes only the two chevron heads;
        // the shafts and tube use pen.
        var penBold = new Pen
        {
            Brush = brush,
            Thickness = 1.25,
            LineJoin = PenLineJoin.Miter,
            MiterLimit = 4
        };

        // The last child, a square from (0,0) to (24,24) filled with TransparentBrush, sets the
        // drawing's bounds to the full box so the strokes keep their place.
        return new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection
                {
                    new GeometryDrawing
                    {
                        // Tube path: from the bottom centre (6, 19.25) a cubic curve rounds into
                        // the left wall at y 17, the walls rise to y 4.75 with the top 4.5 units
                        // wide, and a mirrored curve closes the path.
                        Geometry = StreamGeometry.Parse("F1 M6 19.25C4.75736 19.25 3.75 18.2426 3.75 17L3.75 4.75L8.25 4.75L8.25 17C8.25 18.2426 7.24264 19.25 6 19.25Z"),
                        Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M4 11.25L8.48749 11.25"),
                        Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M2 4.75146L10 4.75146"),
                        Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M16.0127 11.5454L12.9999 8.5327L15.9999 5.5327"),
                        Pen = penBold
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M19 8.53906L13 8.53906"),
                        Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M17.2793 18.8193L20.2921 15.8066L17.2921 12.8066"),
                        Pen = penBold
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M14.2922 15.813L20.2922 15.813"),
                        Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1M0,0L24,0L24,24L0,24z"),
                        Brush = TransparentBrush
                    }
                }
            }
        };
    }
}
