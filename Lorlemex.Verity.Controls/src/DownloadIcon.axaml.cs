/*
 * Builds the icon from one stroked path drawn with a 1-unit pen made from the given brush. An
 * unpainted 17 by 17 rectangle is placed before it, and both are grouped in a new DrawingImage.
 */
using System.Runtime.CompilerServices;
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class DownloadIcon : IconBase
{
    protected override DrawingImage DrawImage(IBrush brush)
    {
        Pen pen = new Pen { Brush = brush, Thickness = 1.0, LineJoin = PenLineJoin.Miter, MiterLimit = 4.000000 }; // <Pen>
        return new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection // <DrawingGroup.Children>
                {
                    new GeometryDrawing // <GeometryDrawing>
                    {
                        // This rectangle sets neither Brush nor Pen, so it paints nothing. It only
                        // puts a shape spanning 0,0 to 17,17 into the group.
                        Geometry = StreamGeometry.Parse("F1M0,0L17,0L17,17L0,17z"), // <GeometryDrawing.Geometry>
                    }, // </GeometryDrawing>
                    new GeometryDrawing // <GeometryDrawing>
                    {
                        Geometry = StreamGeometry.Parse("F1 M2.84131 10.8108C2.84131 10.8108 4.84131 14.0108 8.17464 14.0108C11.508 14.0108 13.508 10.8108 13.508 10.8108M5.48958 6.62305L8.17464 9.5L10.8597 6.62305M8.17464 9.38965L8.17464 3.11633"), // <GeometryDrawing.Geometry>
                        Pen = pen, // <GeometryDrawing.Pen>
                    }, // </GeometryDrawing>
                }, // </DrawingGroup.Children>
            }, // </DrawingImage.Drawing>
        }; // </DrawingImage>
    }
}
