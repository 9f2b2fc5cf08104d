/*
 * Draws a clipboard in the supplied brush: a filled frame, three stroked lines and a stroked
 * clasp, inside a 24-unit square set by a rectangle filled with TransparentBrush. Children paint
 * in the order added, so the lines and the clasp are stroked over the frame.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

/// <summary>
///     Interaction logic for QualityControlSummaryIcon.axaml
/// </summary>
[ExcludeFromCodeCoverage]
public class QualityControlSummaryIcon : IconBase
{
    protected override DrawingImage DrawImage(IBrush brush)
    {
        // Shared by the three lines and the clasp; the frame is filled and does not use it.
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

        //Clipboard Background

        drawingCollection.Add(
            new GeometryDrawing
            {
                Geometry = StreamGeometry.Parse(
                    "F0 M9.00005 5L6.5 5L5 5L5 6.5L5 19.5L5 21L6.5 21L17.5 21L19 21L19 19.5L19 6.5L19 5L17.5 5L15 5L15 6.5L17.5 6.5L17.5 19.5L6.5 19.5L6.5 6.5L9.00005 6.5L9.00005 5Z"),
                Brush = brush
            }
        );

        // Line 1

        drawingCollection.Add(
            new GeometryDrawing
            {
                Geometry = StreamGeometry.Parse("F1 M8 10.25L16 10.25"),
                Pen = pen
            }
        );

        // Line 2

        drawingCollection.Add(
            new GeometryDrawing
            {
                Geometry = StreamGeometry.Parse("F1 M8 13.25L16 13.25"),
                Pen = pen
            }
        );

        // Line 3
        drawingCollection.Add(
            new GeometryDrawing
            {
                Geometry = StreamGeometry.Parse("F1 M8 16.25L12 16.25"),
                Pen = pen
            }
        );

        // Clasp
        drawingCollection.Add(
            new GeometryDrawing
            {
                Geometry = StreamGeometry.Parse("F1 M9.75 4.5918L14.25 4.5918L14.25 7.0918L9.75 7.0918L9.75 4.5918Z"),
                Pen = pen
            }
        );

        // Bounding box
        drawingCollection.Add(
            new GeometryDrawing
            {
                Geometry = StreamGeometry.Parse("F1M0,0L24,0L24,24L0,24z"),
                Brush = TransparentBrush
            }
        );

        // The frame is one closed polygon tracing an outer edge (5 to 19 by 5 to 21) and an inner
        // edge (6.5 to 17.5 by 6.5 to 19.5), a 1.5-wide band that matches the pen. Its top stops
        // at x=9 and resumes at x=15, and the clasp, spanning x 9.75 to 14.25, sits in that gap.
        drawing.Children = drawingCollection;

        image.Drawing = drawing;

        return image;
    }
}
