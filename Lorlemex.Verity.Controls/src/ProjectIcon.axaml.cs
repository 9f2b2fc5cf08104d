/*
 * Draws a folder outline with a filled rounded badge over its lower-left side, all in the supplied
 * brush. The folder is stroked with a 1.5-thick pen, the badge is filled, and a rectangle filled
 * with TransparentBrush fixes the bounds to 0–24 on both axes. New objects are built on each call.
 */
using Avalonia.Media;
using System.Diagnostics.CodeAnalysis;

namespace Lorlemex.Verity.Controls;

/// <summary>
///     Interaction logic for ProjectIcon.axaml
/// </summary>
[ExcludeFromCodeCoverage]
public class ProjectIcon : IconBase
{
    protected override DrawingImage DrawImage(IBrush brush)
    {
        // Strokes both folder paths only; the badge is filled with the brush directly.
        var pen = new Pen
        {
            Brush = brush,
            Thickness = 1.5,
            LineJoin = PenLineJoin.Miter,
            MiterLimit = 4
        };
        var image = new DrawingImage();

        var drawing = new DrawingGroup();

        // The back outline's left edge at x=8 runs down to y=9.5, stops, and resumes at 16.558,
        // leaving the stretch where the badge (x 4 to 14, y about 10 to 16) sits. The front path
        // draws the folded corner: a vertical at x=15 and a horizontal at y=9.5 reaching
        // x=20.0161, just past the right edge at 20.
        var drawingCollection = new DrawingCollection();

        // Folder (Back)
        drawingCollection.Add(
            new GeometryDrawing
            {
                Geometry = StreamGeometry.Parse(
                    "F1 M8 9.5L8 4.5L16 4.5L20 9.5L20 19.5L8 19.5L8 16.558"),
                Pen = pen
            }
        );

        // Folder (Front)
        drawingCollection.Add(
            new GeometryDrawing
            {
                Geometry = StreamGeometry.Parse(
                    "F1 M15 4.5L15 9.5L20.0161 9.5"),
                Pen = pen
            }
        );

        // SANDBOX Box Background + text
        drawingCollection.Add(
            new GeometryDrawing
            {
                Geometry = StreamGeometry.Parse(
                    "F0 M5 10.0088C4.44772 10.0088 4 10.4565 4 11.0088L4 15.0088C4 15.5611 4.44772 16.0088 5 16.0088L13 16.0088C13.5523 16.0088 14 15.5611 14 15.0088L14 11.0088C14 10.4565 13.5523 10.0088 13 10.0088L5 10.0088ZM12.9827 14.3688L12.2027 12.9768L12.9427 11.6488L12.2827 11.6488L11.8307 12.5048L11.3707 11.6488L10.5907 11.6488L11.3507 13.0008L10.5907 14.3688L11.2507 14.3688L11.7227 13.4688L12.2027 14.3688L12.9827 14.3688ZM9.32372 11.6488C9.81172 11.6488 10.2357 11.9368 10.2357 12.4968C10.2357 13.0568 9.81172 13.3448 9.32372 13.3448L8.79172 13.3448L8.79172 14.3688L8.07172 14.3688L8.07172 11.6488L9.32372 11.6488ZM8.79172 12.8408L9.12372 12.8408C9.36372 12.8408 9.51572 12.7248 9.51572 12.4968C9.51572 12.2688 9.36372 12.1528 9.12372 12.1528L8.79172 12.1528L8.79172 12.8408ZM6.69733 11.6488L6.69733 12.9688C6.69733 13.0965 6.70073 13.2141 6.7031 13.2959C6.70436 13.3397 6.70533 13.3733 6.70533 13.3928C6.69801 13.3738 6.6848 13.336 6.66804 13.2881C6.63902 13.2051 6.59937 13.0917 6.56133 12.9928L6.04933 11.6488L5.01733 11.6488L5.01733 14.3688L5.64933 14.3688L5.64933 12.6688C5.64933 12.5411 5.64594 12.4235 5.64357 12.3417C5.6423 12.2979 5.64133 12.2643 5.64133 12.2448C5.64777 12.2615 5.65916 12.2927 5.67366 12.3324C5.70425 12.4162 5.74863 12.5377 5.78933 12.6408L6.47733 14.3688L7.32933 14.3688L7.32933 11.6488L6.69733 11.6488Z"),
                Brush = brush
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

        // The badge path starts with F0, the even-odd fill rule, so its inner subpaths are cut out
        // of the rounded rectangle and show as gaps; corner control points sit 0.55228 from each
        // corner point, giving a radius of 1.
        drawing.Children = drawingCollection;

        image.Drawing = drawing;

        return image;
    }
}
