/*
 * Draws a settings glyph on a 16 by 16 box with two slider bars, each a stroked line ending in a
 * stroked circle of radius about 1.33. A filled rectangle under the bars sets the image bounds.
 * The brush passed in colors every stroke, and each call builds a new image.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Lorlemex.Verity.Controls
{
    public class SettingsIcon : IconBase
    {
        #region Overrides

        protected override DrawingImage DrawImage(IBrush brush)
        {
            // Shared by both bars. Width 1.5 with miter joins keeps corners sharp up to a miter
            // limit of 4.
            var pen = new Pen { Brush = brush, Thickness = 1.5, LineJoin = PenLineJoin.Miter, MiterLimit = 4.0};
            return new DrawingImage
            {
                Drawing = new DrawingGroup
                {
                    Children = new DrawingCollection
                    {
                        new GeometryDrawing
                        {
                            // Each circle is four cubic curves. The lower one is centred at (5.33,
                            // 10), and its line runs right from x 6.67 to 12. The upper one is
                            // centred at (10.67, 6), and its line runs left from x 9.33 to 4.
                            Geometry =
                                StreamGeometry.Parse(
                                    "F1 M6.66667 10.0001C6.66667 10.7365 6.06971 11.3334 5.33333 11.3334C4.59695 11.3334 4 10.7365 4 10.0001C4 9.2637 4.59695 8.66675 5.33333 8.66675C6.06971 8.66675 6.66667 9.2637 6.66667 10.0001ZM6.66667 10.0001L12 10.0001M9.33333 6.00008C9.33333 5.2637 9.93029 4.66675 10.6667 4.66675C11.403 4.66675 12 5.2637 12 6.00008C12 6.73646 11.403 7.33341 10.6667 7.33341C9.93029 7.33341 9.33333 6.73646 9.33333 6.00008ZM9.33333 6.00008L4 6.00008"),
                            Pen = pen
                        },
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
