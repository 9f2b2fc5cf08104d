/*
 * Overrides IconBase's DrawImage to draw three filled dots, each in its own DrawingGroup. No pen
 * is used: each dot is filled with the given brush. A transparent 16 by 16 square keeps the
 * image's extent at the full square.
 */
#region Using

using Avalonia.Media;

#endregion

namespace Lorlemex.Verity.Controls;

public class VerticalMenuIcon : IconBase
{
    #region Overridden Methods

    protected override DrawingImage DrawImage(IBrush brush)
    {
        var top = new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection
                {
                    new DrawingGroup
                    {
                        // This group fills the middle square: x 7..9, y 7.94..9.94. The dots'
                        // centres fall at y 4.94, 8.94 and 12.94, 4 apart. They do not overlap, so
                        // the order the groups are listed in does not change the result.
                        Children = new DrawingCollection
                        {
                            new GeometryDrawing
                            {
                                Geometry = StreamGeometry.Parse(
                                    @"F1 M7 9.94238L7 7.94238L9 7.94238L9 9.94238L7 9.94238Z"),
                                Brush = brush
                            }
                        }
                    },
                    new DrawingGroup
                    {
                        Children = new DrawingCollection
                        {
                            new GeometryDrawing
                            {
                                // This group fills the top dot at y 3.94..5.94. It is listed after
                                // the middle one.
                                Geometry = StreamGeometry.Parse(
                                    @"F1 M7 5.94238L7 3.94238L9 3.94238L9 5.94238L7 5.94238Z"),
                                Brush = brush
                            }
                        }
                    },
                    new DrawingGroup
                    {
                        Children = new DrawingCollection
                        {
                            new GeometryDrawing
                            {
                                // This group fills the bottom dot at y 11.94..13.94.
                                Geometry = StreamGeometry.Parse(
                                    @"F1 M7 13.9424L7 11.9424L9 11.9424L9 13.9424L7 13.9424Z"),
                                Brush = brush
                            }
                        }
                    },
                    new GeometryDrawing
                    {
                        Geometry = StreamGeometry.Parse(@"F1M0,0L16,0L16,16L0,16z"), Brush = TransparentBrush
                    }
                }
            }
        };

        return top;
    }

    #endregion
}
