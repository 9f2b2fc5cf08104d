/*
 * Maps the two Swedish Gothic family names to face keys and supplies the embedded font bytes for
 * those keys, handing other families to PdfSharp's platform resolver. PdfSharp first calls
 * ResolveTypeface for a family and later calls GetFont with the face name it returned.
 */
using PdfSharp.Fonts;

namespace Lorlemex.NpxMap.Exports.Pdf
{
    /// <summary>
    /// Simple font resolver, must configure this within PdfSharp to use the embedded fonts.
    /// </summary>
    public class FontResolver : IFontResolver
    {
        public byte[] GetFont(string faceName)
        {
            if (string.IsNullOrEmpty(faceName))
            {
                // An empty face name is passed to any configured fallback resolver; if none is
                // set, an empty array is returned.
                return GlobalFontSettings.FallbackFontResolver?.GetFont(faceName) ?? [];
            }

            // The keys here must match the face names created in ResolveTypeface exactly.
            byte[]? fontBytes = faceName switch
            {
                "SwedishGothic-Regular" => Resources.Resources.SwedishGothic_Regular,
                "SwedishGothic-Thin" => Resources.Resources.SwedishGothic_Thin,
                _ => null
            };

            return fontBytes!;
        }

        /// <summary>
        /// For the two Swedish Gothic families the bold and italic flags are ignored, so each
        /// always maps to one face.
        /// </summary>
        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            if (string.IsNullOrEmpty(familyName))
            {
                return PlatformFontResolver.ResolveTypeface(familyName, bold, italic);
            }

            FontResolverInfo fontResolver;
            switch (familyName)
            {
                case "Swedish Gothic":
                    fontResolver = new FontResolverInfo("SwedishGothic-Regular");
                    break;
                case "Swedish Gothic Thin":
                    fontResolver = new FontResolverInfo("SwedishGothic-Thin");
                    break;
                default:
                    // Every other family, including ones the platform cannot supply, is left to
                    // the platform resolver.
                    fontResolver = PlatformFontResolver.ResolveTypeface(familyName, bold, italic);
                    break;
            }

            return fontResolver;
        }
    }
}
