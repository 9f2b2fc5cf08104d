/*
 * Draws a smaller plus sign in the supplied brush on a 16 by 17 canvas, with two 8-unit strokes
 * crossing at (8, 8.5) and a rectangle filled with TransparentBrush setting the icon's extent.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

/// <summary>
///     Interaction logic for PlusIconChonk.axaml
/// </summary>
[ExcludeFromCodeCoverage]
public class PlusIconChonk : IconBase
{
    protected override DrawingImage DrawImage(IBrush brush)
    {
        // Same 1.5 thickness as the larger plus, so on this smaller canvas the bars are heavier
        // relative to the icon.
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

        // Small horizontal line
        drawingCollection.Add(
            new GeometryDrawing
            {
                Geometry = StreamGeometry.Parse("F1 M12 8.5L4 8.5"),
                Pen = pen
            }
        );

        // Small vertical line
        drawingCollection.Add(
            new GeometryDrawing
            {
                Geometry = StreamGeometry.Parse("F1 M8 12.5L8 4.5"),
                Pen = pen
            }
        );

        // Bounding box
        drawingCollection.Add(
            new GeometryDrawing
            {
                Geometry = StreamGeometry.Parse("F1M0,0L16,0L16,17L0,17z"),
                Brush = TransparentBrush
            }
        );

        // The cross is centred on (8, 8.5), the middle of the 16 by 17 bounding rectangle.
        drawing.Children = drawingCollection;

        image.Drawing = drawing;

        return image;
    }
}
