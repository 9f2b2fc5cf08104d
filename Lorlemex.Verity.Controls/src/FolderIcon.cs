/*
 * Draws a 16 by 16 open folder as a single unclosed stroked line in the caller's brush, with a
 * transparent square setting the bounds.
 */
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class FolderIcon : IconBase
{
    protected override Avalonia.Media.DrawingImage DrawImage(IBrush brush)
    {
        // At 1 wide, the stroke spreads 0.5 to each side, so the path's x range of 2.5 to 13.496
        // stays well inside the 16-unit box.
        var pen = new Pen
        {
            Brush = brush,
            Thickness = 1,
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
                        Geometry = StreamGeometry.Parse("F1 M12.4956 4.49747L7.48437 4.49747L6.5 3.5L2.5 3.5L2.5 11.4961L3.5 12.4962L13.496 12.4964L13.496 6.5L4.5 6.5L4.5 10.5"),
                        Pen = pen,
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
