/*
 * Fills a 16 by 16 solid flag on a pole with the caller's brush, with a transparent square fixing
 * the bounds.
 */
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class FlagSolidIcon : IconBase
{
    protected override Avalonia.Media.DrawingImage DrawImage(IBrush brush)
    {
        return new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection
                {
                    new GeometryDrawing
                    {
                        // There is only one contour, so even-odd filling leaves the whole flag
                        // solid; FlagIcon adds an inner contour to hollow out the same shape. The
                        // pole is 1 unit wide, from x 3.834 to 4.834.
                        Geometry = StreamGeometry.Parse("F0 M4.83411 2.46876L4.83411 2L3.83411 2L3.83411 14L4.83411 14L4.83411 8.85497L5.07363 8.77489C5.81516 8.52696 6.63002 8.64072 7.2753 9.08226C7.86074 9.48284 8.55415 9.6959 9.26351 9.69315L9.51295 9.69218C10.3634 9.68889 11.1937 9.43337 11.8988 8.95796L12.1658 8.77793L12.1658 2.25296L11.3518 2.79607C10.8063 3.16006 10.1651 3.35431 9.50932 3.35431L9.26145 3.35431C8.75744 3.35431 8.26506 3.20282 7.84822 2.9195C6.96323 2.31799 5.8537 2.15322 4.83411 2.46876Z"),
                        Brush = brush,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1M0,0L16,0L16,16L0,16z"),
                        Brush = TransparentBrush,
                    },
                },
            },
        };
    }
}
