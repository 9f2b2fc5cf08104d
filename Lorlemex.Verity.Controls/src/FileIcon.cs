/*
 * Draws a 14 by 16 page outline with a folded top-right corner, stroked in the caller's brush,
 * with a transparent rectangle setting the bounds.
 */
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class FileIcon : IconBase
{
    protected override Avalonia.Media.DrawingImage DrawImage(IBrush brush)
    {
        var pen = new Pen
        {
            Brush = brush,
            Thickness = 1.5,
            LineJoin = PenLineJoin.Round,
            MiterLimit = 4
        };
        return new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection
                {
                    new GeometryDrawing
                    {
                        // Coordinates are inset by 0.75, half the 1.5 pen width, so the outer
                        // stroke edges land exactly on 0 and 14 horizontally and 0 and 16
                        // vertically, matching the transparent box below.
                        Geometry = StreamGeometry.Parse("F1 M0.75 0.75L8.68934 0.75L13.25 5.31066L13.25 15.25L0.75 15.25L0.75 0.75Z"),
                        Pen = pen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M8 1L8 6L13.5 6"),
                        Pen = pen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1M0,0L14,0L14,16L0,16z"),
                        Brush = TransparentBrush,
                    },
                },
            },
        };
    }
}
