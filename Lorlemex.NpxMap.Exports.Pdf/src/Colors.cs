/*
 * Named RGB colors for the PDF export, which the project's font styles use for text; white and
 * black reuse MigraDoc's predefined values.
 */
using MigraDoc.DocumentObjectModel;

namespace Lorlemex.NpxMap.Exports.Pdf
{
    public static class Colors
    {
        public static readonly Color DiscoveryBlue = new Color(0, 85, 158);

        public static readonly Color FocusBlue = new Color(162, 217, 245);

        public static readonly Color TargetGreen = new Color(7, 113, 131);
        public static readonly Color TextGray = new Color(103, 112, 123);
        /// <summary>
        /// Full qualification is needed because inside this class the bare name Colors would refer
        /// to the class itself, not MigraDoc's.
        /// </summary>
        public static readonly Color TextWhite = MigraDoc.DocumentObjectModel.Colors.White;
        public static readonly Color TextBlack = MigraDoc.DocumentObjectModel.Colors.Black;
    }
}
