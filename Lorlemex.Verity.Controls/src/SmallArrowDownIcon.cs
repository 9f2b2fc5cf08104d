/*
 * Draws a downward chevron on a 24 by 24 box, stroked with the brush DrawImage receives.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Lorlemex.Verity.Controls
{
    public class SmallArrowDownIcon : IconBase
    {
        #region Overrides

        protected override DrawingImage DrawImage(IBrush brush)
        {
            // Width 1.5 with miter joins keeps the tip pointed, up to a miter limit of 4.
            var pen = new Pen { Brush = brush, Thickness = 1.5, LineJoin = PenLineJoin.Miter, MiterLimit = 4.0};
            // The path runs (16, 10), then the tip at (12, 14), then (8, 10). The full-box
            // rectangle filled with TransparentBrush widens the group bounds, so the image
            // measures 24 by 24 and the chevron keeps its place in it.
            return new DrawingImage
            {
                Drawing = new DrawingGroup
                {
                    Children = new DrawingCollection
                    {
                        new GeometryDrawing { Geometry = StreamGeometry.Parse("F1 M16 10L12 14L8 10"), Pen = pen },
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
