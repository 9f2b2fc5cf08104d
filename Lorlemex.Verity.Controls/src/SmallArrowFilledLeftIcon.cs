/*
 * Draws a solid triangle pointing left on a 16 by 16 box, filled with the brush DrawImage receives
 * and not stroked.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Lorlemex.Verity.Controls
{
    public class SmallArrowFilledLeftIcon : IconBase
    {
        #region Overrides

        protected override DrawingImage DrawImage(IBrush brush)
        {
            // The triangle has its base at x 10 from y 4 to 12 and its tip at (6, 8). The full-box
            // TransparentBrush rectangle keeps the image 16 by 16.
            return new DrawingImage
            {
                Drawing = new DrawingGroup
                {
                    Children = new DrawingCollection
                    {
                        new GeometryDrawing { Geometry = StreamGeometry.Parse("F1 M10 4L10 12L6 8L10 4Z"), Brush = brush },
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
