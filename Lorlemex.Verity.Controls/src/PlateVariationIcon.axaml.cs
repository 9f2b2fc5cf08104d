/*
 * Builds a vector icon in the supplied brush on a 24-unit square: an arrow pointing left near the
 * top and one pointing right near the bottom, inside an open outline with a clipped upper-left
 * corner. DrawImage makes new pens and drawing objects on each call, so no images share them.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

/// <summary>
///     Interaction logic for PlateVariationIcon.axaml
/// </summary>
[ExcludeFromCodeCoverage]
public class PlateVariationIcon : IconBase
{
    protected override DrawingImage DrawImage(IBrush brush)
    {
        // Thinner pen, used only for the two arrowhead polylines.
        var pen = new Pen
        {
            Brush = brush,
            Thickness = 1.25,
            LineJoin = PenLineJoin.Miter,
            MiterLimit = 4
        };

        // Shafts and outline use this pen; with miter joins, corners such as (20,19) and (20,5)
        // stay sharp.
        var pen1 = new Pen
        {
            Brush = brush,
            Thickness = 1.5,
            LineJoin = PenLineJoin.Miter,
            MiterLimit = 4
        };

        var image = new DrawingImage();

        var drawing = new DrawingGroup();

        var drawingCollection = new DrawingCollection();

        //Dash Top

        drawingCollection.Add(
            new GeometryDrawing
            {
                Geometry = StreamGeometry.Parse("F1 M11.3667 11.3691L8.35389 8.35643L11.3539 5.35643"),
                Pen = pen
            }
        );

        //Plate Top

        drawingCollection.Add(
            new GeometryDrawing
            {
                Geometry = StreamGeometry.Parse("F1 M14.3538 8.36279L8.35376 8.36279"),
                Pen = pen1
            }
        );

        //Dash Bottom

        drawingCollection.Add(
            new GeometryDrawing
            {
                Geometry = StreamGeometry.Parse("F1 M12.6333 18.6436L15.6461 15.6308L12.6461 12.6308"),
                Pen = pen
            }
        );

        //Plate Back

        drawingCollection.Add(
            new GeometryDrawing
            {
                Geometry = StreamGeometry.Parse("F1 M9.64624 15.6372L15.6462 15.6372"),
                Pen = pen1
            }
        );

        //Plate Top Back

        drawingCollection.Add(
            new GeometryDrawing
            {
                Geometry = StreamGeometry.Parse("F1 M15 19L20 19L20 5L13 5M11 19L4 19L4 8L7 5L9 5"),
                Pen = pen1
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

        // The group paints these children in the order added; the outline breaks at y=5 between
        // x=9 and 13 and at y=19 between x=11 and 15, beside the points where the arrowhead ends
        // reach y=5.36 and y=18.64.
        drawing.Children = drawingCollection;

        image.Drawing = drawing;

        return image;
    }
}
