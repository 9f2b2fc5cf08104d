/*
 * Overrides IconBase's DrawImage to draw three concentric circles around (16, 16), each stroked
 * with a pen made from the given brush. A transparent 32 by 32 square comes last, so the image's
 * bounds are the full square.
 */
#region Using

using Avalonia.Media;

#endregion

namespace Lorlemex.Verity.Controls;

public class TargetIcon : IconBase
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
                        // Each circle is four cubic arcs whose control points sit 0.5523 times the
                        // radius off the axis. Here radius 1.3333 gives 16.7364. The next two use
                        // radius 8, giving 20.4183, and radius 12, giving 22.6274.
                        Geometry = StreamGeometry.Parse(@"F1 M17.3333 16C17.3333 16.7364 16.7364 17.3333 16 17.3333C15.2636 17.3333 14.6667 16.7364 14.6667 16C14.6667 15.2636 15.2636 14.6667 16 14.6667C16.7364 14.6667 17.3333 15.2636 17.3333 16Z"), Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(@"F1 M24 16C24 20.4183 20.4183 24 16 24C11.5817 24 8 20.4183 8 16C8 11.5817 11.5817 8 16 8C20.4183 8 24 11.5817 24 16Z"), Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(@"F1 M28 16C28 22.6274 22.6274 28 16 28C9.37258 28 4 22.6274 4 16C4 9.37258 9.37258 4 16 4C22.6274 4 28 9.37258 28 16Z"), Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(@"F1M0,0L32,0L32,32L0,32z"), Brush = TransparentBrush
                    }
                }
            }
        };

        return top;
    }

    #endregion
}
