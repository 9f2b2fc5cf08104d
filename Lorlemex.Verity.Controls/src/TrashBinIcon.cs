/*
 * Overrides IconBase's DrawImage to stroke one compound path, a bin, with a 1.5-wide pen from the
 * given brush. A transparent 16 by 16 square follows, so the image spans the full square.
 */
#region Using

using Avalonia.Media;

#endregion

namespace Lorlemex.Verity.Controls;

public class TrashBinIcon : IconBase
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
                        // The body runs over x 4.44..11.56 and y 4.22..13.56. Its top edge extends
                        // to x 2.67 and 13.33. Two inner lines at x 6.83 and 9.30 span y 6..11.84.
                        // A handle rises from y 4.22 to 2.38.
                        Geometry = StreamGeometry.Parse(@"F1 M4.44449 4.22227L11.5556 4.22227M4.44449 4.22227L4.44449 13.5556L11.5556 13.5556L11.5556 4.22227M4.44449 4.22227L2.66666 4.22227M11.5556 4.22227L13.3333 4.22227M6.83332 5.99992L6.83332 11.8354M9.29999 5.99992L9.29999 11.8354M6.22216 4.2222L6.22216 2.37988L9.77771 2.37988L9.77771 4.2222"), Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(@"F1M0,0L16,0L16,16L0,16z"), Brush = TransparentBrush
                    }
                }
            }
        };

        return top;
    }

    #endregion
}
