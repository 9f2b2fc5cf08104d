/*
 * Produces a 17 by 16 filter glyph of three stacked horizontal strokes that shorten from top to
 * bottom, drawn in the caller's brush.
 */
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class FilterIcon : IconBase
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
                        // This comes first, so the transparent box sits beneath the strokes while
                        // still fixing the image at 17 by 16. Each stroke's midpoint is at about x
                        // 8.5, half of 17, which keeps the shape centered.
                        Geometry = StreamGeometry.Parse("F1M0,0L17,0L17,16L0,16z"),
                        Brush = TransparentBrush,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M3.54688 4.79981L13.4516 4.7998M5.45164 7.99981L11.5469 7.99981M7.3564 11.1998L9.64211 11.1998"),
                        Pen = pen,
                    }
                }
            }
        };
    }
}
