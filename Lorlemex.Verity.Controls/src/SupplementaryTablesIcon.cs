/*
 * Draws a table with a plus sign at its lower right on a 24 by 24 box. The grid lines and outline
 * are stroked, and the plus is two filled rectangles. The one brush passed to DrawImage serves as
 * both pen color and fill, so all parts always share a color.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Lorlemex.Verity.Controls
{
    public class SupplementaryTablesIcon : IconBase
    {
        #region Overrides

        protected override DrawingImage DrawImage(IBrush brush)
        {
            // One pen strokes every table line, so widths and miter joins match across the grid.
            var pen = new Pen { Brush = brush, Thickness = 1.5, LineJoin = PenLineJoin.Miter, MiterLimit = 4.0};
            // Children are drawn in list order, so the plus comes first and the later table lines
            // sit on top where they cross it. The last, full-box TransparentBrush rectangle only
            // fixes the image bounds at 24 by 24.
            return new DrawingImage
            {
                Drawing = new DrawingGroup
                {
                    Children = new DrawingCollection
                    {
                        new GeometryDrawing
                        {
                            // The plus is filled rather than stroked. Its vertical bar spans x
                            // 17.98 to 19.48 and y 15.39 to 20.89, and the horizontal bar spans x
                            // 15.98 to 21.48 and y 17.39 to 18.89, so they cross near (18.73,
                            // 18.14). The table outline that follows is an open polyline from
                            // (14.5, 18.14) round to (18.73, 14), which leaves the bottom-right
                            // corner empty for the plus.
                            Geometry = StreamGeometry.Parse("F1 M17.9828 15.3907L19.4828 15.3907L19.4828 20.8907L17.9828 20.8907L17.9828 15.3907Z"),
                            Brush = brush
                        },
                        new GeometryDrawing
                        {
                            Geometry = StreamGeometry.Parse("F1 M15.9828 18.8907L15.9828 17.3907L21.4828 17.3907L21.4828 18.8907L15.9828 18.8907Z"),
                            Brush = brush
                        },
                        new GeometryDrawing
                        {
                            Geometry = StreamGeometry.Parse("F1 M18.2291 4.3725L4.77087 4.3725"),
                            Pen = pen
                        },
                        new GeometryDrawing
                        {
                            Geometry = StreamGeometry.Parse("F1 M8.75134 17.9885L8.75134 7.44598"),
                            Pen = pen
                        },
                        new GeometryDrawing
                        {
                            Geometry = StreamGeometry.Parse("F1 M13.7513 17.9885L13.7513 7.44598"),
                            Pen = pen
                        },
                        new GeometryDrawing
                        {
                            Geometry = StreamGeometry.Parse("F1 M19.4492 9.92102L3.55078 9.92102"),
                            Pen = pen
                        },
                        new GeometryDrawing
                        {
                            Geometry = StreamGeometry.Parse("F1 M19.4492 13.2469L3.55078 13.2469"),
                            Pen = pen
                        },
                        new GeometryDrawing
                        {
                            Geometry = StreamGeometry.Parse("F1 M14.5 18.1367L3.5 18.1367L3.5 6.8775L18.7266 6.8775L18.7266 14"),
                            Pen = pen
                        },
                        new GeometryDrawing
                        {
                            Geometry = StreamGeometry.Parse("F1M0,0L24,0L24,24L0,24z"),
                            Brush = TransparentBrush
                        }
                    }
                }
            };
        }
        #endregion

        #region Constructor
        #endregion
    }
}
