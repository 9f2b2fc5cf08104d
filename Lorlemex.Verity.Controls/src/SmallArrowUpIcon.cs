/*
 * Draws an upward chevron on a 24 by 24 box, stroked with the brush DrawImage receives.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Lorlemex.Verity.Controls
{
    public class SmallArrowUpIcon : IconBase
    {
        #region Overrides

        protected override DrawingImage DrawImage(IBrush brush)
        {
            // Width 1.5 with miter joins keeps the tip pointed, up to a miter limit of 4.
            var pen = new Pen { Brush = brush, Thickness = 1.5, LineJoin = PenLineJoin.Miter, MiterLimit = 4.0};
            // The path runs (16, 14), then the tip at (12, 10), then (8, 14). The full-box
            // TransparentBrush rectangle keeps the image 24 by 24 and the chevron in place.
            return new DrawingImage
            {
                Drawing = new DrawingGroup
                {
                    Children = new DrawingCollection
                    {
                        new GeometryDrawing { Geometry = StreamGeometry.Parse("F1 M16 13.9995L12 9.99951L8 13.9995"), Pen = pen },
                        new GeometryDrawing { Geometry = StreamGeometry.Parse("F1M0,0L24,0L24,24L0,24z"), Brush = TransparentBrush }
                    }
                }
            };
        }
        #endregion

        #region Constructor
        #endregion
    }
}
