/*
 * Builds the icon as one filled vector shape plus a transparent rectangle, grouped inside a new
 * DrawingImage. The shape is filled with the brush it is given rather than outlined by a pen, so
 * that brush colours the whole area of the path.
 */
using System.Runtime.CompilerServices;
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class CvIcon : IconBase
{
    /// <summary>
    /// Each call builds new drawing objects, so a different brush gives a separately coloured image
    /// and no geometry objects are shared between calls.
    /// </summary>
    protected override DrawingImage DrawImage(IBrush brush)
    {
        return new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection // <DrawingGroup.Children>
                {
                    new GeometryDrawing // <GeometryDrawing>
                    {
                        // F0 selects the even-odd fill rule, so a closed subpath lying inside
                        // another one is left unpainted and shows as a cut-out, whatever its
                        // winding direction. The rectangle after this path runs from 0,0 to 17,16
                        // and is filled with TransparentBrush. It adds nothing visible but sets
                        // the group's extent to 17 by 16 units.
                        Geometry = StreamGeometry.Parse("F0 M4.97992 4.01154L4.75353 4.01154L4.60418 4.18166L3.104 5.89041L2.97975 6.03194L2.97975 6.22029L2.97974 11.5013L2.97974 12.0013L3.47974 12.0013L12.9799 12.0013L13.4799 12.0013L13.4799 11.5013L13.4799 10.4205L12.4799 10.4205L12.4799 11.0013L3.97974 11.0013L3.97975 6.40863L5.2063 5.01154L12.4799 5.01154L12.4799 6.00641L13.4799 6.00641L13.4799 4.51154L13.4799 4.01154L12.9799 4.01154L4.97992 4.01154ZM9.89649 6.62872C8.97601 6.62872 8.22982 7.37492 8.22982 8.29539C8.22982 9.21586 8.97601 9.96206 9.89649 9.96206L13.2298 9.96206C14.1503 9.96206 14.8965 9.21586 14.8965 8.29539C14.8965 7.37492 14.1503 6.62872 13.2298 6.62872L9.89649 6.62872ZM13.0912 7.16542L12.6745 8.71209C12.6345 8.86875 12.6045 9.00875 12.5945 9.05542C12.5845 9.00875 12.5478 8.84542 12.5112 8.71209L12.1012 7.16542L11.5845 7.16542L12.2178 9.43209L12.9012 9.43209L13.5345 7.16542L13.0912 7.16542ZM10.8317 9.47873C9.88502 9.47873 9.59169 8.8654 9.59169 8.26873C9.59169 7.51873 10.065 7.11206 10.6584 7.11206C10.975 7.11206 11.195 7.20873 11.3017 7.28206L11.3017 7.67873C11.1484 7.5654 10.965 7.49873 10.7484 7.49873C10.4017 7.49873 10.1317 7.7254 10.1317 8.2454C10.1317 8.67873 10.3317 9.12206 11.0084 9.12206C11.1317 9.12206 11.2217 9.10873 11.295 9.09206L11.295 9.41873C11.1684 9.4554 11.0117 9.47873 10.8317 9.47873Z"), // <GeometryDrawing.Geometry>
                        Brush = brush, // <GeometryDrawing.Brush>
                    }, // </GeometryDrawing>
                    new GeometryDrawing // <GeometryDrawing>
                    {
                        Geometry = StreamGeometry.Parse("F1M0,0L17,0L17,16L0,16z"), // <GeometryDrawing.Geometry>
                        Brush = TransparentBrush, // <GeometryDrawing.Brush>
                    }, // </GeometryDrawing>
                }, // </DrawingGroup.Children>
            }, // </DrawingImage.Drawing>
        }; // </DrawingImage>
    }
}
