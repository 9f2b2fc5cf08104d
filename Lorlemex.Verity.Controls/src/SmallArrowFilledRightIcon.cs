/*
 * Draws a solid triangle pointing right on a 17 by 16 box, filled with the brush DrawImage
 * receives and not stroked.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Lorlemex.Verity.Controls
{
    public class SmallArrowFilledRightIcon : IconBase
    {
        #region Overrides

        protected override DrawingImage DrawImage(IBrush brush)
        {

            // The triangle has its base at x 6.5 from y 4 to 12 and its tip at (10.5, 8). The 17
            // by 16 TransparentBrush rectangle fixes the image bounds to the full box.
            return new DrawingImage
            {
                Drawing = new DrawingGroup
                {
                    Children = new DrawingCollection
                    {
                        new GeometryDrawing { Geometry = StreamGeometry.Parse("F1 M6.5 4L6.5 12L10.5 8L6.5 4Z"), Brush = brush },
                        new GeometryDrawing { Geometry = StreamGeometry.Parse("F1M0,0L17,0L17,16L0,16z"), Brush = TransparentBrush }
                    }
                }
            };
        }
        #endregion
        #region Constructor
        #endregion
    }
}
