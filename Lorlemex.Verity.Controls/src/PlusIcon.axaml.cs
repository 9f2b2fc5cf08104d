/*
 * Draws a plus sign in the supplied brush as two 12-unit strokes crossing at (12,12), with a
 * rectangle filled with TransparentBrush setting the icon's extent.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

/// <summary>
///     Interaction logic for PlusIcon.axaml
/// </summary>
[ExcludeFromCodeCoverage]
public class PlusIcon : IconBase
{
    protected override DrawingImage DrawImage(IBrush brush)
    {
        // One 1.5-thick pen strokes both bars, and a new pen and new drawing objects are made on
        // each call.
        var pen = new Pen
        {
            Brush = brush,
            Thickness = 1.5,
            LineJoin = PenLineJoin.Miter,
            MiterLimit = 4
        };
        var image = new DrawingImage();

        var drawing = new DrawingGroup();

        var drawingCollection = new DrawingCollection();

        drawingCollection.Add(
            new GeometryDrawing
            {
                Geometry = StreamGeometry.Parse("F1 M18 12L6 12"),
                Pen = pen
            }
        );

        // Big Plus
        drawingCollection.Add(
            new GeometryDrawing
            {
                Geometry = StreamGeometry.Parse("F1 M12 18L12 6"),
                Pen = pen
            }
        );

        // Bounding box
        drawingCollection.Add(
            new GeometryDrawing
            {
                Geometry = StreamGeometry.Parse("F1M0,0L24,0L24,25L0,25z"),
                Brush = TransparentBrush
            }
        );

        // The bounding rectangle is 24 wide and 25 tall, so the image's bounds come from it rather
        // than from the cross, which spans only 6 to 18 on each axis.
        drawing.Children = drawingCollection;

        image.Drawing = drawing;

        return image;
    }
}
