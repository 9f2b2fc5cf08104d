/*
 * Draws a 24-by-24 icon with the given brush: two rounded-bottom tubes side by side, each with a
 * rim and a cross band. The left tube is stroked with pen at 1.5 and the right tube with penBold
 * at 1.25. The bands sit at different heights, y 8.94 on the left and 12.80 on the right.
 */
using Avalonia.Collections;
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class SamplesIcon : IconBase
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

        var penBold = new Pen
        {
            Brush = brush,
            Thickness = 1.25,
            LineJoin = PenLineJoin.Miter,
            MiterLimit = 4
        };

        // The closing square from (0,0) to (24,24), filled with TransparentBrush, makes the
        // drawing span the full 24-unit box, so neither tube is cropped or shifted.
        return new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection
                {
                    new GeometryDrawing
                    {
                        // Left tube: 4.5 wide between x 4.75 and 9.25, with walls from y 4.75 down
                        // to 17 and the bottom rounded through (7, 19.25). The right tube repeats
                        // this shape moved 10 units along x.
                        Geometry = StreamGeometry.Parse("F1 M7 19.25C5.75736 19.25 4.75 18.2426 4.75 17L4.75 4.75L9.25 4.75L9.25 17C9.25 18.2426 8.24264 19.25 7 19.25Z"),
                        Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M5 8.93579L9.48749 8.93579"),
                        Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M3 4.75134L11 4.75134"),
                        Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M17 19.25C15.7574 19.25 14.75 18.2426 14.75 17L14.75 4.75L19.25 4.75L19.25 17C19.25 18.2426 18.2426 19.25 17 19.25Z"),
                        Pen = penBold
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M15 12.8013L19.4875 12.8013"),
                        Pen = penBold
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M13 4.75134L21 4.75134"),
                        Pen = penBold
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
