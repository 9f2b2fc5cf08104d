/*
 * Draws a checkmark with an underline in a 24-unit square, stroked with the brush given to
 * DrawImage, over a TransparentBrush rectangle that holds the bounds at the full square.
 */
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class CheckmarkUnderlinedIcon : IconBase
{
    protected override DrawingImage DrawImage(IBrush brush)
    {
        var defaultPen = new Pen
        {
            Brush     = brush,
            Thickness = 2.0,
            LineJoin  = PenLineJoin.Miter,
            MiterLimit = 4.0,
        };
        return new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection
                {
                    new GeometryDrawing
                    {
                        // The second M starts a separate subpath, so the 12-unit underline at y
                        // 18.25 shares one geometry and pen with the check without joining to it.
                        Geometry = StreamGeometry.Parse("F1 M7 8.75L11 12.75L17 5.75M6 18.25L18 18.25"),
                        Pen      = defaultPen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1M0,0L24,0L24,24L0,24z"),
                        Brush    = TransparentBrush,
                    },
                },
            },
        };
    }
}
