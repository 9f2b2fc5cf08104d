/*
 * Draws the icon as outlines with a single 1.5-unit pen built from the given brush. The parts are
 * a closed eight-sided path and two crossing diagonals, plus a transparent 24 by 24 rectangle, all
 * grouped in a new DrawingImage.
 */
using System.Runtime.CompilerServices;
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class ErrorIcon : IconBase
{
    protected override DrawingImage DrawImage(IBrush brush)
    {
        // The stroke is centred on each path, so the octagon's edges at 3.685 and 20.315 spread
        // outward by 0.75. They reach about 2.935 and 21.065, still inside the 24-unit square set
        // by the transparent rectangle.
        Pen pen = new Pen { Brush = brush, Thickness = 1.5, LineJoin = PenLineJoin.Miter, MiterLimit = 4.000000 }; // <Pen>
        return new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection // <DrawingGroup.Children>
                {
                    new GeometryDrawing // <GeometryDrawing>
                    {
                        // The trailing Z closes the outline, so the last corner is joined with a
                        // miter like the others instead of being left as two loose ends.
                        Geometry = StreamGeometry.Parse("F1 M8.55588 3.68524L15.4442 3.68524L20.3149 8.55601L20.3149 15.4443L15.4442 20.3151L8.55588 20.3151L3.68512 15.4443L3.68512 8.55601L8.55588 3.68524Z"), // <GeometryDrawing.Geometry>
                        Pen = pen, // <GeometryDrawing.Pen>
                    }, // </GeometryDrawing>
                    new GeometryDrawing // <GeometryDrawing>
                    {
                        Geometry = StreamGeometry.Parse("F1 M15.219 8.78096L8.78105 15.2189M8.78105 8.78096L15.219 15.2189"), // <GeometryDrawing.Geometry>
                        Pen = pen, // <GeometryDrawing.Pen>
                    }, // </GeometryDrawing>
                    new GeometryDrawing // <GeometryDrawing>
                    {
                        Geometry = StreamGeometry.Parse("F1M0,0L24,0L24,24L0,24z"), // <GeometryDrawing.Geometry>
                        Brush = TransparentBrush, // <GeometryDrawing.Brush>
                    }, // </GeometryDrawing>
                }, // </DrawingGroup.Children>
            }, // </DrawingImage.Drawing>
        }; // </DrawingImage>
    }
}
