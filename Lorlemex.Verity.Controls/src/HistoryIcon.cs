/*
 * Draws a 21 by 20 history glyph: a nearly circular arrow around two perpendicular hands, all in
 * one path stroked with a 1.5 pen in the caller's brush.
 */
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class HistoryIcon : IconBase
{
    protected override Avalonia.Media.DrawingImage DrawImage(IBrush brush)
    {
        var pen = new Pen
        {
            Brush = brush,
            Thickness = 1.5,
            LineJoin = PenLineJoin.Round,
            MiterLimit = 4
        };
        return new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection
                {
                    new GeometryDrawing
                    {
                        // The cubic curves run from 4.18, 14.24 around to 3.027, 10.444, where the
                        // arrowhead's two strokes begin: one goes to 1.078, 8.496 and the other
                        // passes 3.198, 10.616 on its way to 5.321, 8.496. The last subpath draws
                        // the hands, down from 11.502, 4.529 to 11.504, 9.994 and then right to
                        // 15.629.
                        Geometry = StreamGeometry.Parse("F1 M4.17844 14.2363C5.20526 16.0148 6.84363 17.3594 8.78828 18.0195C10.7329 18.6796 12.8512 18.6103 14.7486 17.8244C16.6459 17.0385 18.1928 15.5897 19.1011 13.7478C20.0094 11.906 20.2171 9.79672 19.6856 7.81306C19.1541 5.82939 17.9196 4.10661 16.212 2.96566C14.5045 1.82472 12.4404 1.34345 10.4043 1.6115C8.36826 1.87955 6.49906 2.87866 5.145 4.42266C3.7981 5.95851 3.03469 8.07647 3.02666 10.4444M3.02666 10.4444C3.02662 10.457 3.02659 10.4696 3.02659 10.4822M3.02666 10.4444L3.19786 10.6156L5.32077 8.49587M3.02666 10.4444L1.07812 8.49587M11.5022 4.52879L11.504 9.99447L15.6292 9.99447"),
                        Pen = pen,
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse("F1M0,0L21,0L21,20L0,20z"),
                        Brush = TransparentBrush,
                    }
                },
            },
        };
    }
}
