/*
 * Overrides IconBase's DrawImage to stroke one compound path in a 1.5-wide pen from the given
 * brush. A trailing transparent 32 by 32 square fixes the image's extent to the whole square.
 */
#region Using

using Avalonia.Media;

#endregion

namespace Lorlemex.Verity.Controls;

public class Target96Icon : IconBase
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
                        // Two diagonals each move 8 units in x and y, from (19.29, 13.96) and
                        // (5.96, 27.29). Two radius-4 circles follow, centred at (24, 24) and
                        // (9.33, 9.33).
                        Geometry = StreamGeometry.Parse(@"F1 M19.2931 13.9595L27.2931 5.95948M5.95972 27.2928L13.9597 19.2928M28.0002 23.9999C28.0002 26.2091 26.2093 27.9999 24.0002 27.9999C21.791 27.9999 20.0002 26.2091 20.0002 23.9999C20.0002 21.7908 21.791 19.9999 24.0002 19.9999C26.2093 19.9999 28.0002 21.7908 28.0002 23.9999ZM13.3335 9.33325C13.3335 11.5424 11.5426 13.3333 9.3335 13.3333C7.12436 13.3333 5.3335 11.5424 5.3335 9.33325C5.3335 7.12411 7.12436 5.33325 9.3335 5.33325C11.5426 5.33325 13.3335 7.12411 13.3335 9.33325Z"), Pen = pen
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
