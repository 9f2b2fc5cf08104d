/*
 * Strokes a 32 by 33 glyph in the caller's brush: a circle ringed by four curved arcs, one toward
 * each corner.
 */
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class FlexIcon : IconBase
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
                        // Each M starts a new subpath, so one pen strokes the four arcs and the
                        // circle as separate pieces. All are symmetric about x 16 and y 16.5, the
                        // center of the 32 by 33 box. The arcs start at x 16 ± 3.9 and y 16.5 ±
                        // 10.45, and the circle has radius 5.333 about (16, 16.5).
                        Geometry = StreamGeometry.Parse("F1 M19.9023 26.9459C21.3963 26.3878 22.7533 25.5157 23.8815 24.3885C25.0098 23.2612 25.8831 21.9051 26.4426 20.4115M19.9023 6.05396C21.3963 6.61207 22.7533 7.48418 23.8815 8.61143C25.0098 9.73868 25.8831 11.0948 26.4426 12.5884M12.0979 26.9459C10.6039 26.3878 9.24692 25.5157 8.11866 24.3885C6.9904 23.2612 6.11707 21.9051 5.55762 20.4115M12.0979 6.05396C10.6039 6.61207 9.24692 7.48418 8.11866 8.61143C6.9904 9.73868 6.11707 11.0948 5.55762 12.5884M21.3334 16.4999C21.3334 19.4455 18.9456 21.8333 16.0001 21.8333C13.0546 21.8333 10.6668 19.4455 10.6668 16.4999C10.6668 13.5544 13.0546 11.1666 16.0001 11.1666C18.9456 11.1666 21.3334 13.5544 21.3334 16.4999Z"),
                        Pen = pen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1M0,0L32,0L32,33L0,33z"),
                        Brush = TransparentBrush,
                    }
                },
            },
        };
    }
}
