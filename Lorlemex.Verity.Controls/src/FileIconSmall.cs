/*
 * Renders a 16 by 16 file glyph as one filled shape rather than a stroke, so the outline width
 * comes from the geometry itself.
 */
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class FileIconSmall : IconBase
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
                        // F0 selects even-odd filling. The first two contours lie inside the
                        // third, so they become holes. The outer edge runs from x 3 to 13 and the
                        // inner from 4.5 to 11.5, which leaves a filled band 1.5 wide.
                        Geometry = StreamGeometry.Parse("F0 M11.5 12.5L4.5 12.5L4.5 3.5L7 3.5L7 8L11.5 8L11.5 12.5ZM8.5 3.62132L11.3787 6.5L8.5 6.5L8.5 3.62132ZM7 2L9 2L13 6L13 8L13 14L3 14L3 2L7 2Z"),
                        Brush = brush,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1M0,0L16,0L16,16L0,16z"),
                        Brush = TransparentBrush,
                    },
                },
            },
        };
    }
}
