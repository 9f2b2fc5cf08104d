/*
 * Builds a table glyph as a vector DrawingImage by overriding IconBase's DrawImage. Each line is
 * stroked with one pen made from the given brush. The last child is a transparent 24 by 24 square,
 * so the image's extent is the whole square and not just the strokes.
 */
#region Using

using Avalonia.Media;

#endregion

namespace Lorlemex.Verity.Controls;

public class TableIcon : IconBase
{
    #region Overridden Methods

    protected override DrawingImage DrawImage(IBrush brush)
    {
        // MiterLimit 4 caps how far the outline's mitered corners may extend at this 1.5
        // thickness.
        var pen = new Pen { Brush = brush, Thickness = 1.5, LineJoin = PenLineJoin.Miter, MiterLimit = 4 };

        var top = new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection
                {
                    new GeometryDrawing
                    {
                        // The outline spans x 4.75..19.25 and y 7.6275..18.1275. Lines at x 9.5
                        // and 14.5 give columns 4.75, 5 and 4.75 wide. Lines at y 11.1275 and
                        // 14.6275 give three rows, each 3.5 tall. Those row lines run past the
                        // outline to 4.05 and 19.95. A shorter line sits above it at y 5.1225.
                        Geometry = StreamGeometry.Parse(@"F1 M18.7291 5.1225L5.27087 5.1225"), Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(@"F1 M9.5 17.9885L9.5 7.7666"), Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(@"F1 M14.5 17.9885L14.5 7.7666"), Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(@"F1 M19.9492 11.1275L4.05078 11.1275"), Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(@"F1 M19.9492 14.6275L4.05078 14.6275"), Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(@"F1 M4.75 7.6275L19.25 7.6275L19.25 18.1275L4.75 18.1275L4.75 7.6275Z"), Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(@"F1M0,0L24,0L24,24L0,24z"), Brush = TransparentBrush
                    }
                }
            }
        };

        return top;
    }

    #endregion
}
