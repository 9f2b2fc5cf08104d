/*
 * Overrides IconBase's DrawImage to stroke a curved base and an upward arrow in one path, in a 32
 * by 32 frame. The pen comes from the given brush and is 2 thick rather than the 1.5 of its
 * sibling icons.
 */
#region Using

using Avalonia.Media;

#endregion

namespace Lorlemex.Verity.Controls;

public class UploadIcon : IconBase
{
    #region Overridden Methods

    protected override DrawingImage DrawImage(IBrush brush)
    {
        var pen = new Pen
        {
            Brush = brush, Thickness = 2, LineJoin = PenLineJoin.Miter, MiterLimit = 4
        };

        var top = new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection
                {
                    new GeometryDrawing
                    {
                        // A cubic curve dips from (5.33, 20.62) to (15.99, 27.02), and a second
                        // rises to (26.66, 20.62). The arrow head meets at (15.99, 4.98). Its
                        // shaft runs along x 15.99 from y 17.78 up to 5.23.
                        Geometry = StreamGeometry.Parse(
                            "F1 M5.32544 20.6217C5.32544 20.6217 9.32544 27.0217 15.9921 27.0217C22.6588 27.0217 26.6588 20.6217 26.6588 20.6217M10.622 10.7329L15.9921 4.979L21.3622 10.7329M15.9921 17.7793L15.9921 5.23267"), Pen = pen
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1M0,0L32,0L32,32L0,32z")
                    }
                }
            }
        };

        return top;
    }

    #endregion
}
