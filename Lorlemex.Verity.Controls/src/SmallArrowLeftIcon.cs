/*
 * Draws a stroked chevron pointing left on a 17 by 16 box, colored by the brush DrawImage
 * receives.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Lorlemex.Verity.Controls
{
    public class SmallArrowLeftIcon : IconBase
    {
        #region Overrides

        protected override DrawingImage DrawImage(IBrush brush)
        {
            // Width 1.5 with miter joins keeps the tip sharp, up to a miter limit of 4.
            var pen = new Pen { Brush = brush, Thickness = 1.5, LineJoin = PenLineJoin.Miter, MiterLimit = 4.0};
            // The path runs (9.83, 10.67), then the tip at (7.17, 8), then (9.83, 5.33). The 17 by
            // 16 TransparentBrush rectangle keeps the chevron's offset inside the full box.
            return new DrawingImage
            {
                Drawing = new DrawingGroup
                {
                    Children = new DrawingCollection
                    {
                        new GeometryDrawing { Geometry = StreamGeometry.Parse("F1 M9.83325 10.6665L7.16658 7.99984L9.83325 5.33317"), Pen = pen },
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
