/*
 * Draws two stroked chevrons on a 16 by 17 box that point toward each other: the upper one down
 * and the lower one up. The caller's brush colors both.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Lorlemex.Verity.Controls
{
    public class SmallArrowDownUpIcon : IconBase
    {
        #region Overrides

        protected override DrawingImage DrawImage(IBrush brush)
        {
            // One pen strokes both chevrons, so width and joins match.
            var pen = new Pen { Brush = brush, Thickness = 1.5, LineJoin = PenLineJoin.Miter, MiterLimit = 4.0};
            // Upper tip is at (8, 6.94) below its ends at y 4.28, and lower tip is at (8, 10.94)
            // above its ends at y 13.61. The 16 by 17 rectangle with TransparentBrush fixes the
            // bounds to the full box.
            return new DrawingImage
            {
                Drawing = new DrawingGroup
                {
                    Children = new DrawingCollection
                    {
                        new GeometryDrawing { Geometry = StreamGeometry.Parse("F1 M5.3335 4.27576L8.00016 6.94242L10.6668 4.27576"), Pen = pen },
                        new GeometryDrawing { Geometry = StreamGeometry.Parse("F1 M5.3335 13.6091L8.00016 10.9425L10.6668 13.6091"), Pen = pen },
                        new GeometryDrawing { Geometry = StreamGeometry.Parse("F1M0,0L16,0L16,17L0,17z"), Brush = TransparentBrush }
                    }
                }
            };
        }
        #endregion

        #region Constructor
        #endregion
    }
}
