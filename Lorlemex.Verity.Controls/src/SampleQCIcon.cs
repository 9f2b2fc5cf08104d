/*
 * Draws a 24-by-24 icon with the given brush: the same rounded-bottom tube, cross band and rim as
 * the other sample icons, offset by under a thousandth of a unit, with a check mark to its right.
 */
using Avalonia.Collections;
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class SampleQCIcon : IconBase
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

        // penBold (1.25 thick) strokes only the check mark, which runs from (13.667, 10.666) down
        // to (16.33, 13.33) and up to (20.33, 8.67); the tube parts use the 1.5 pen.
        var penBold = new Pen
        {
            Brush = brush,
            Thickness = 1.25,
            LineJoin = PenLineJoin.Miter,
            MiterLimit = 4
        };

        // The final square over 0 to 24 on both axes, filled with TransparentBrush, fixes the
        // drawing's extent so shapes stay where their coordinates put them.
        return new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection
                {
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M6 19.2495C4.75736 19.2495 3.75 18.2422 3.75 16.9995L3.75 4.74951L8.25 4.74951L8.25 16.9995C8.25 18.2422 7.24264 19.2495 6 19.2495Z"),
                        Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M4 11.2495L8.48749 11.2495"),
                        Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M2 4.75098L10 4.75098"),
                        Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M13.667 10.666L16.3337 13.3327L20.3337 8.66602"),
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
