/*
 * Draws three equal horizontal bars and a small arrowhead to their right, each as its own path. A
 * transparent rectangle 24 wide and 25 high sets the extent, and all parts are grouped in a new
 * DrawingImage. Two pens share the given brush: 1.5 units for the bars and 1.25 for the arrowhead.
 */
using System.Runtime.CompilerServices;
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class ExpandIcon : IconBase
{
    protected override DrawingImage DrawImage(IBrush brush)
    {
        Pen pen = new Pen { Brush = brush, Thickness = 1.5, LineJoin = PenLineJoin.Miter, MiterLimit = 4.000000 }; // <Pen>
        // The arrowhead path is open, two segments meeting at the tip, so only its stroke shows,
        // drawn with this thinner pen.
        Pen pen1 = new Pen { Brush = brush, Thickness = 1.25, LineJoin = PenLineJoin.Miter, MiterLimit = 4.000000 }; // <Pen>
        return new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection // <DrawingGroup.Children>
                {
                    new GeometryDrawing // <GeometryDrawing>
                    {
                        // The bars run from x 2 to x 12 at y 6.057, 12.057 and 18.057, six units
                        // apart. The arrowhead's tip at 19.3337,12.057 sits on the middle bar's y,
                        // so a change to the bar positions needs a matching shift of the arrowhead
                        // to keep them aligned.
                        Geometry = StreamGeometry.Parse("F1 M2 12.0571L12 12.0571"), // <GeometryDrawing.Geometry>
                        Pen = pen, // <GeometryDrawing.Pen>
                    }, // </GeometryDrawing>
                    new GeometryDrawing // <GeometryDrawing>
                    {
                        Geometry = StreamGeometry.Parse("F1 M2 6.05713L12 6.05713"), // <GeometryDrawing.Geometry>
                        Pen = pen, // <GeometryDrawing.Pen>
                    }, // </GeometryDrawing>
                    new GeometryDrawing // <GeometryDrawing>
                    {
                        Geometry = StreamGeometry.Parse("F1 M2 18.0571L12 18.0571"), // <GeometryDrawing.Geometry>
                        Pen = pen, // <GeometryDrawing.Pen>
                    }, // </GeometryDrawing>
                    new GeometryDrawing // <GeometryDrawing>
                    {
                        Geometry = StreamGeometry.Parse("F1 M16.667 14.7236L19.3337 12.057L16.667 9.3903"), // <GeometryDrawing.Geometry>
                        Pen = pen1, // <GeometryDrawing.Pen>
                    }, // </GeometryDrawing>
                    new GeometryDrawing // <GeometryDrawing>
                    {
                        Geometry = StreamGeometry.Parse("F1M0,0L24,0L24,25L0,25z"), // <GeometryDrawing.Geometry>
                        Brush = TransparentBrush, // <GeometryDrawing.Brush>
                    }, // </GeometryDrawing>
                }, // </DrawingGroup.Children>
            }, // </DrawingImage.Drawing>
        }; // </DrawingImage>
    }
}
