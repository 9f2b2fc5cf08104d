/*
 * Draws a 16 by 16 outlined flag on a pole, filled with the caller's brush. The outline is made by
 * cutting the flag's interior out of a solid shape, and a transparent square fixes the bounds.
 */
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class FlagIcon : IconBase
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
                        // F0 uses even-odd filling, so the second contour, which lies inside the
                        // first, becomes a hole and only the border stays filled. The pole is the
                        // strip from x 3.834 to 4.834, 1 unit wide, running from y 2 to 14.
                        // FlagSolidIcon keeps only the first contour.
                        Geometry = StreamGeometry.Parse("F0 M4.83415 2.46876L4.83415 2L3.83415 2L3.83415 14L4.83415 14L4.83415 8.85497L5.07367 8.77489C5.81521 8.52696 6.63007 8.64072 7.27535 9.08226C7.86078 9.48284 8.5542 9.6959 9.26356 9.69315L9.51299 9.69218C10.3634 9.68889 11.1937 9.43337 11.8988 8.95796L12.1658 8.77793L12.1658 2.25296L11.3518 2.79607C10.8063 3.16006 10.1652 3.35431 9.50937 3.35431L9.2615 3.35431C8.75748 3.35431 8.2651 3.20282 7.84826 2.9195C6.96328 2.31799 5.85374 2.15322 4.83415 2.46876ZM4.83415 3.52198L4.83415 7.80156C5.85166 7.48747 6.95877 7.65395 7.84005 8.25696C8.25807 8.54299 8.75319 8.69512 9.25969 8.69316L9.50912 8.69219C10.093 8.68993 10.6645 8.53273 11.1658 8.23837L11.1658 4.02409C10.6433 4.24105 10.0806 4.35431 9.50937 4.35431L9.2615 4.35431C8.55701 4.35431 7.86878 4.14256 7.28613 3.74654C6.63795 3.30598 5.82139 3.19291 5.07788 3.44074L4.83415 3.52198Z"),
                        Brush = brush,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1M0,0L16,0L16,16L0,16z"),
                        Brush = TransparentBrush,
                    }
                },
            },
        };
    }
}
