/*
 * Draws a stroked chevron pointing right on a 17 by 16 box, colored by the brush DrawImage
 * receives.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Lorlemex.Verity.Controls
{
    public class SmallArrowRightIcon : IconBase
    {
        #region Overrides

        protected override DrawingImage DrawImage(IBrush brush)
        {
            // Width 1.5 with miter joins keeps the tip sharp, up to a miter limit of 4.
            var pen = new Pen { Brush = brush, Thickness = 1.5, LineJoin = PenLineJoin.Miter, MiterLimit = 4.0};
            // The path runs (7.17, 10.67), then the tip at (9.83, 8), then (7.17, 5.33). The 17 by
            // 16 TransparentBrush rectangle keeps the chevron's offset inside the full box.
            return new DrawingImage
            {
                Drawing = new DrawingGroup
                {
                    Children = new DrawingCollection
                    {
                        new GeometryDrawing { Geometry = StreamGeometry.Parse("F1 M7.16663 10.6665L9.83329 7.99984L7.16663 5.33317"), Pen = pen },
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
