/*
 * Shared text styles for the PDF, each naming a family, a point size and a color from the
 * project's Colors class, which here takes precedence over MigraDoc's Colors of the same name. The
 * family names are the ones FontResolver maps to embedded faces: "Swedish Gothic Thin" for the
 * title styles and "Swedish Gothic" for tables, headings and body text.
 */
using MigraDoc.DocumentObjectModel;

namespace Lorlemex.NpxMap.Exports.Pdf
{
    public static class Fonts
    {
        /// <summary>
        /// The title styles step down in size from 42 to 31 to 14 points, with 16 points for the
        /// footer.
        /// </summary>
        public static readonly Font Title1 = new Font()
        {
            Name = "Swedish Gothic Thin",
            Size = Unit.FromPoint(42),
            Color = Colors.TextWhite
        };

        public static readonly Font Title2 = new Font()
        {
            Name = "Swedish Gothic Thin",
            Size = Unit.FromPoint(31),
            Color = Colors.TextBlack
        };

        public static readonly Font Title3 = new Font()
        {
            Name = "Swedish Gothic Thin",
            Size = Unit.FromPoint(14),
            Color = Colors.TextGray
        };

        public static readonly Font TitleFooter = new Font()
        {
            Name = "Swedish Gothic Thin",
            Size = Unit.FromPoint(16),
            Color = Colors.TargetGreen
        };

        /// <summary>
        /// Table header and body are both 9 points and differ only in color, black for headers and
        /// gray for cells.
        /// </summary>
        public static readonly Font TableHeader = new Font()
        {
            Name = "Swedish Gothic",
            Size = Unit.FromPoint(9),
            Color = Colors.TextBlack
        };

        public static readonly Font TableBody = new Font()
        {
            Name = "Swedish Gothic",
            Size = Unit.FromPoint(9),
            Color = Colors.TextGray
        };

        /// <summary>
        /// Headings step down from 16 to 14 to 12 points, all in DiscoveryBlue.
        /// </summary>
        public static readonly Font Heading1 = new Font()
        {
            Name = "Swedish Gothic",
            Size = Unit.FromPoint(16),
            Color = Colors.DiscoveryBlue
        };
        public static readonly Font Heading2 = new Font()
        {
            Name = "Swedish Gothic",
            Size = Unit.FromPoint(14),
            Color = Colors.DiscoveryBlue
        };
        public static readonly Font Heading3 = new Font()
        {
            Name = "Swedish Gothic",
            Size = Unit.FromPoint(12),
            Color = Colors.DiscoveryBlue
        };
        /// <summary>
        /// Body matches Heading3 in font and size and differs only in color.
        /// </summary>
        public static readonly Font Body = new Font()
        {
            Name = "Swedish Gothic",
            Size = Unit.FromPoint(12),
            Color = Colors.TextGray
        };
    }
}
