/*
 * Draws two stroked chevrons on a 16 by 16 box that point away from each other: the upper one up
 * and the lower one down. The caller's brush colors both.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Lorlemex.Verity.Controls
{
    public class SmallArrowUpDownIcon : IconBase
    {
        #region Overrides

        protected override DrawingImage DrawImage(IBrush brush)
        {
            // One pen strokes both chevrons, so width and joins match.
            var pen = new Pen { Brush = brush, Thickness = 1.5, LineJoin = PenLineJoin.Miter, MiterLimit = 4.0};
            // Upper tip is at (8, 3.33) above its ends at y 6, and lower tip is at (8, 12.67)
            // below its ends at y 10. The full-box TransparentBrush rectangle keeps the image 16
            // by 16.
            return new DrawingImage
            {
                Drawing = new DrawingGroup
                {
                    Children = new DrawingCollection
                    {
                        new GeometryDrawing { Geometry = StreamGeometry.Parse("F1 M5.33398 6L8.00065 3.33333L10.6673 6"), Pen = pen },
                        new GeometryDrawing { Geometry = StreamGeometry.Parse("F1 M5.33398 10L8.00065 12.6667L10.6673 10"), Pen = pen },
                        new GeometryDrawing { Geometry = StreamGeometry.Parse("F1M0,0L16,0L16,16L0,16z"), Brush = TransparentBrush }
                    }
                }
            };
            
        }
        #endregion
        #region Constructor
        #endregion
    }
}
