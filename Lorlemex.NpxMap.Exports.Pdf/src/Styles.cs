/*
 * Shared page measurements in points and a reusable bullet-list paragraph style for MigraDoc PDF
 * output; the style derives from "Normal" and takes a copy of Fonts.Body.
 */
using MigraDoc.DocumentObjectModel;

namespace Lorlemex.NpxMap.Exports.Pdf;

public static class Styles
{
    #region Document

    /// <summary>
    /// Plain doubles allow arithmetic, e.g. 595 − 35 − 35 = 525 points between margins.
    /// </summary>
    public static readonly double DocWidth = Unit.FromPoint(595).Point;
    public static readonly double DocLeftMargin = Unit.FromPoint(35).Point;
    public static readonly double DocRightMargin = Unit.FromPoint(35).Point;
    public static readonly double DocTopMargin = Unit.FromPoint(90).Point;

    public static readonly double ParagraphMargin = Unit.FromPoint(10).Point;
    public static readonly double SubSectionMargin = Unit.FromPoint(30).Point;

    #endregion

    #region Styles
    /// <summary>
    /// The -0.5cm first-line indent puts the bullet 0.5cm left of the 1.0cm text indent. Cloning
    /// keeps edits to this font off Fonts.Body.
    /// </summary>
    public static readonly Style BulletPointStyle = new("BulletList", "Normal")
    {
        ParagraphFormat = new ParagraphFormat
        {
            LeftIndent = "1.0cm",
            FirstLineIndent = "-0.5cm",
            ListInfo = new ListInfo
            {
                ListType = ListType.BulletList1
            }
        },
        Font = Fonts.Body.Clone()
    };

    #endregion
}
