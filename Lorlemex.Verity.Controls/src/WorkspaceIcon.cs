/*
 * Overrides IconBase's DrawImage to stroke one compound path with a 1.5-wide pen from the given
 * brush. That path holds four text-like lines and a slanted pencil shape. The transparent frame
 * that follows is 25 wide but 24 tall, so the image is not square.
 */
#region Using

using Avalonia.Media;

#endregion

namespace Lorlemex.Verity.Controls;

public class WorkspaceIcon : IconBase
{
    #region Overridden Methods

    protected override DrawingImage DrawImage(IBrush brush)
    {
        var pen = new Pen { Brush = brush, Thickness = 1.5, LineJoin = PenLineJoin.Miter, MiterLimit = 4 };

        var top = new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection
                {
                    new GeometryDrawing
                    {
                        // Four lines start at x 2.72, at y 6.02, 10.02, 14.02 and 18.02. They end
                        // at x 13.72, 9.72, 7.72 and 9.09. A closed pencil outline runs from
                        // (22.26, 8.99) down to its tip near (8.90, 18.02).
                        Geometry = StreamGeometry.Parse(
                            "F1 M2.72388 18.0195L9.09302 18.0195M2.72388 14.0195L7.72388 14.0195M2.72388 10.0195L9.72388 10.0195M2.72388 6.01953L13.7239 6.01953M19.6375 11.285L17.005 8.27334M22.2606 8.99214L19.6282 5.98047L9.30243 15.006L8.89771 18.0161L11.9349 18.0177L22.2606 8.99214Z"), Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1M0,0L25,0L25,24L0,24z"), Brush = TransparentBrush
                    }
                }
            }
        };

        return top;
    }

    #endregion
}
