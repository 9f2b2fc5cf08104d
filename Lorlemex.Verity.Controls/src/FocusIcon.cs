/*
 * Draws a 32 by 32 glyph of two overlapping circles crossed by two parallel diagonal strokes, all
 * in one stroked path in the caller's brush.
 */
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class FocusIcon : IconBase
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
                        // Both circles are centered on y 16. The first has center x 13.333 and
                        // radius about 9.665, and the second has center x 18.667 and radius about
                        // 9.697. Each diagonal runs at 45 degrees from one circle's edge to the
                        // other's, across the overlap.
                        Geometry = StreamGeometry.Parse("F1 M12.4069 23.433L22.6074 13.2325M9.43229 19.0209L19.7344 8.71883M22.9987 16.0001C22.9987 21.3381 18.6714 25.6654 13.3333 25.6654C7.9953 25.6654 3.66797 21.3381 3.66797 16.0001C3.66797 10.662 7.9953 6.33472 13.3333 6.33472C18.6714 6.33472 22.9987 10.662 22.9987 16.0001ZM28.3633 16.0001C28.3633 21.3554 24.022 25.6967 18.6667 25.6967C13.3114 25.6967 8.97005 21.3554 8.97005 16.0001C8.97005 10.6448 13.3114 6.30347 18.6667 6.30347C24.022 6.30347 28.3633 10.6448 28.3633 16.0001Z"),
                        Pen = pen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1M0,0L32,0L32,32L0,32z"),
                        Brush = TransparentBrush,
                    },
                },
            },
        };
    }
}
