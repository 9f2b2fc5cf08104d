/*
 * Overrides IconBase's DrawImage to stroke one compound path with a pen built from the given
 * brush. A transparent 32 by 32 square follows, so the image covers the full square.
 */
#region Using

using Avalonia.Media;

#endregion

namespace Lorlemex.Verity.Controls;

public class Target48Icon : IconBase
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
                        // One path, four subpaths. First a diagonal from (5.33, 12.88) to (12.88,
                        // 5.33). Then a vertical line at x 9.71 spanning y 19.38..27.38, which is
                        // 8 long. Then two circles of radius 4, centred at (23.37, 23.38) and
                        // (23.37, 10.04), each closed from four cubic arcs.
                        Geometry = StreamGeometry.Parse(@"F1 M5.3335 12.8765L12.876 5.33398M9.70727 19.3752L9.70727 27.3752M27.3739 23.3752C27.3739 25.5844 25.5831 27.3752 23.3739 27.3752C21.1648 27.3752 19.3739 25.5844 19.3739 23.3752C19.3739 21.1661 21.1648 19.3752 23.3739 19.3752C25.5831 19.3752 27.3739 21.1661 27.3739 23.3752ZM27.3739 10.0419C27.3739 12.251 25.5831 14.0419 23.3739 14.0419C21.1648 14.0419 19.3739 12.251 19.3739 10.0419C19.3739 7.83276 21.1648 6.0419 23.3739 6.0419C25.5831 6.0419 27.3739 7.83276 27.3739 10.0419Z"), Pen = pen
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
