// Adapter for 005 (PDFsharp 6's snippets are not used here): a fallback resolver that never leaves
// a family unresolved, reading the installed fonts through PdfSharpCore's font file reader.
using PdfSharp.Fonts;

namespace PdfSharp.Snippets.Font;

/// <summary>
/// Resolves a family to the installed font of that name, and any family not installed to
/// DejaVu Sans (Debian package fonts-dejavu-core) in the same style.
/// </summary>
public class FailsafeFontResolver : IFontResolver
{
    private const string FallbackFamily = "DejaVu Sans";

    // Reads the font files under /usr/share/fonts, /usr/local/share/fonts and ~/.fonts (the
    // Windows and macOS font folders there).
    private readonly PdfSharpCore.Utils.FontResolver _installedFonts = new() { NullIfFontNotFound = true };

    public FontResolverInfo? ResolveTypeface(string familyName, bool bold, bool italic)
    {
        var info = _installedFonts.ResolveTypeface(familyName, bold, italic)
                   ?? _installedFonts.ResolveTypeface(FallbackFamily, bold, italic);
        return info == null ? null : new FontResolverInfo(info.FaceName, info.MustSimulateBold, info.MustSimulateItalic);
    }

    public byte[]? GetFont(string faceName) => _installedFonts.GetFont(faceName);
}
