/*
 * Builds a 24 by 24 export glyph as a vector DrawingImage in the given brush: an arrow pointing up
 * and right out of an open square frame. Three stroked paths share one pen, and a transparent
 * filled square fixes the image bounds.
 */
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class ExportIcon : IconBase
{
    protected override Avalonia.Media.DrawingImage DrawImage(IBrush brush)
    {
        // Used by all three strokes; at 1.5 wide, each line spreads 0.75 to either side of its
        // path.
        var pen = new Pen
        {
            Brush = brush,
            Thickness = 1.5,
            LineJoin = PenLineJoin.Round,
            MiterLimit = 4
        };
        var pen2 = new Pen
        {
            Brush = brush,
            Thickness = 1.25,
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
                        // The head and the shaft are separate drawings that meet at about 18.06,
                        // 5.78, where the head's two arms form a right angle.
                        Geometry = StreamGeometry.Parse(
                            "F1 M12.4941 5.78271L18.0607 5.78272L18.0607 11.3493"),
                        Pen = pen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M11.7988 12.0444L18.0612 5.78207"),
                        Pen = pen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(
                            "F1 M9.58441 5.71509L5.15625 5.71509L5.15625 18.9996L18.4407 18.9996L18.4407 15.3094"),
                        Pen = pen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1M0,0L24,0L24,24L0,24z"),
                        Brush = TransparentBrush,
                    }
                },
            },
        };
    }
}
