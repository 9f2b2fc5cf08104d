/*
 * Draws the icon as stroked outlines. DrawImage builds two pens from the given brush and uses them
 * for four paths. A transparent 24 by 24 rectangle is added, and everything is grouped in a new
 * DrawingImage. The brush reaches the visible lines only through those pens, so every line takes
 * its colour. The outer curves use the heavier pen, and the centre mark and the line use the
 * thinner one.
 */
using System.Runtime.CompilerServices;
using Avalonia.Media;

namespace Lorlemex.Verity.Controls;

public class DetectabilityIcon : IconBase
{
    protected override DrawingImage DrawImage(IBrush brush)
    {
        // A pen's stroke is centred on its path, so this 1.5-unit pen spreads 0.75 to each side.
        // The outer curve's points lie about 8 units from 12,12, so its stroke stays well inside
        // the 24-unit square.
        Pen pen = new Pen { Brush = brush, Thickness = 1.5, LineJoin = PenLineJoin.Miter, MiterLimit = 4.000000 }; // <Pen>
        // The thinner pen draws the small ring and the straight line. The ring has a radius of
        // 0.75, so a 1.25-unit stroke covers from 0.125 to 1.375 units out from its centre. That
        // leaves only a tiny hole, and the ring reads as an almost solid dot.
        Pen pen1 = new Pen { Brush = brush, Thickness = 1.25, LineJoin = PenLineJoin.Miter, MiterLimit = 4.000000 }; // <Pen>
        // The last child is a rectangle from 0,0 to 24,24 filled with TransparentBrush rather than
        // stroked. It draws no visible line but keeps the group's extent at 24 by 24, however far
        // the strokes reach.
        return new DrawingImage
        {
            Drawing = new DrawingGroup
            {
                Children = new DrawingCollection // <DrawingGroup.Children>
                {
                    new GeometryDrawing // <GeometryDrawing>
                    {
                        // This path has no closing Z and is only stroked, so it draws an open arc
                        // rather than a full circle. The next path repeats the arc at half the
                        // size around the same centre. The straight line further down ends at
                        // 12,11.9995, the same point as the centre of the small ring.
                        Geometry = StreamGeometry.Parse("F1 M20 11.9995C20 10.2026 19.395 8.45794 18.2825 7.04676C17.1701 5.63558 15.6149 4.64004 13.8676 4.22055C12.1203 3.80106 10.2826 3.98206 8.65072 4.73437C7.01883 5.48668 5.68775 6.76649 4.87195 8.36759C4.05615 9.96868 3.80315 11.7978 4.15372 13.5602C4.50429 15.3227 5.438 16.9157 6.80441 18.0828C8.17083 19.2498 9.89035 19.9228 11.6859 19.9933C13.4815 20.0639 15.2485 19.5279 16.7023 18.4716"), // <GeometryDrawing.Geometry>
                        Pen = pen, // <GeometryDrawing.Pen>
                    }, // </GeometryDrawing>
                    new GeometryDrawing // <GeometryDrawing>
                    {
                        Geometry = StreamGeometry.Parse("F1 M16 11.9995C16 11.101 15.6975 10.2287 15.1413 9.52314C14.585 8.81755 13.8074 8.31978 12.9338 8.11003C12.0601 7.90029 11.1413 7.99078 10.3254 8.36694C9.50942 8.74309 8.84387 9.383 8.43597 10.1835C8.02807 10.9841 7.90157 11.8987 8.07686 12.7799C8.25214 13.6611 8.719 14.4576 9.40221 15.0411C10.0854 15.6246 10.9452 15.9612 11.843 15.9964C12.7407 16.0317 13.6243 15.7637 14.3511 15.2356"), // <GeometryDrawing.Geometry>
                        Pen = pen, // <GeometryDrawing.Pen>
                    }, // </GeometryDrawing>
                    new GeometryDrawing // <GeometryDrawing>
                    {
                        Geometry = StreamGeometry.Parse("F1 M12.75 11.9995Q12.75 12.0734 12.7356 12.1458Q12.7212 12.2183 12.6929 12.2865Q12.6646 12.3548 12.6236 12.4162Q12.5826 12.4776 12.5303 12.5298Q12.4781 12.5821 12.4167 12.6231Q12.3553 12.6641 12.287 12.6924Q12.2188 12.7207 12.1463 12.7351Q12.0739 12.7495 12 12.7495Q11.9261 12.7495 11.8537 12.7351Q11.7812 12.7207 11.713 12.6924Q11.6447 12.6641 11.5833 12.6231Q11.5219 12.5821 11.4697 12.5298Q11.4174 12.4776 11.3764 12.4162Q11.3354 12.3548 11.3071 12.2865Q11.2788 12.2183 11.2644 12.1458Q11.25 12.0734 11.25 11.9995Q11.25 11.9256 11.2644 11.8532Q11.2788 11.7807 11.3071 11.7125Q11.3354 11.6442 11.3764 11.5828Q11.4174 11.5214 11.4697 11.4692Q11.5219 11.4169 11.5833 11.3759Q11.6447 11.3349 11.713 11.3066Q11.7812 11.2783 11.8537 11.2639Q11.9261 11.2495 12 11.2495Q12.0739 11.2495 12.1463 11.2639Q12.2188 11.2783 12.287 11.3066Q12.3553 11.3349 12.4167 11.3759Q12.4781 11.4169 12.5303 11.4692Q12.5826 11.5214 12.6236 11.5828Q12.6646 11.6442 12.6929 11.7125Q12.7212 11.7807 12.7356 11.8532Q12.75 11.9256 12.75 11.9995Z"), // <GeometryDrawing.Geometry>
                        Pen = pen1, // <GeometryDrawing.Pen>
                    }, // </GeometryDrawing>
                    new GeometryDrawing // <GeometryDrawing>
                    {
                        Geometry = StreamGeometry.Parse("F1 M20.7725 11.9995L12.0001 11.9995"), // <GeometryDrawing.Geometry>
                        Pen = pen1, // <GeometryDrawing.Pen>
                    }, // </GeometryDrawing>
                    new GeometryDrawing // <GeometryDrawing>
                    {
                        Geometry = StreamGeometry.Parse("F1M0,0L24,0L24,24L0,24z"), // <GeometryDrawing.Geometry>
                        Brush = TransparentBrush, // <GeometryDrawing.Brush>
                    }, // </GeometryDrawing>
                }, // </DrawingGroup.Children>
            }, // </DrawingImage.Drawing>
        }; // </DrawingImage>
    }
}
