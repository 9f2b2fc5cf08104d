/*
 * Draws a 24-by-24 icon with the given brush: a filled rectangular frame with a tab across its
 * top, and a circle with a diagonal handle over its lower half. Only one pen is used here; it is
 * named penBold but is 1.5 thick.
 */
using Avalonia.Collections;
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class SampleQCOverviewIcon : IconBase
{
    protected override DrawingImage DrawImage(IBrush brush)
    {
        var penBold = new Pen
        {
            Brush = brush,
            Thickness = 1.5,
            LineJoin = PenLineJoin.Miter,
            MiterLimit = 4
        };

        // The trailing square filled with TransparentBrush spans (0,0) to (24,24), so the image's
        // bounds are the whole box rather than just the drawn shapes.
        return new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection
                {
                    new GeometryDrawing
                    {
                        // Filled, not stroked: each subpath traces both edges of a 1.5-unit band
                        // (the left wall runs from x 4.25 to 5.75). Gaps are left at the top
                        // between x 9 and 15 for the tab, and at the lower right between x 16 and
                        // 19.75 below y 17.56, where the handle ends at (18.55, 20.31).
                        Geometry = StreamGeometry.Parse("F0 M9.00005 3.8103L5 3.8103L4.25 3.8103L4.25 4.5603L4.25 20.5603L4.25 21.3103L5 21.3103L16.0001 21.3103L16.0001 19.8103L5.75 19.8103L5.75 5.3103L9.00005 5.3103L9.00005 3.8103ZM15 5.3103L18.25 5.3103L18.25 17.5631L19.75 17.5631L19.75 4.5603L19.75 3.8103L19 3.8103L15 3.8103L15 5.3103Z"),
                        Brush = brush
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M9.75006 3.4397L14.2501 3.4397L14.2501 5.9397L9.75006 5.9397L9.75006 3.4397Z"),
                        Pen = penBold
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M18.5475 20.3141L14 15.7666"),
                        Pen = penBold
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1 M11.667 17.1006C13.6922 17.1006 15.334 15.4588 15.334 13.4336C15.334 11.4084 13.6922 9.7666 11.667 9.7666C9.64177 9.7666 8 11.4084 8 13.4336C8 15.4588 9.64177 17.1006 11.667 17.1006Z"),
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
