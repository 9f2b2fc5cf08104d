// Adapter for 005 (PDFsharp 6 is not used here): PDFsharp 6's font resolving names, handing on to
// PdfSharpCore, whose resolver interface lacks the fallback resolver and asks for a default font.
using System.Collections.Concurrent;

namespace PdfSharp.Fonts;

/// <summary>
/// Turns a font family and style into a face name, and a face name into the font file's bytes.
/// A resolver returns null for what it does not know.
/// </summary>
public interface IFontResolver
{
    FontResolverInfo? ResolveTypeface(string familyName, bool bold, bool italic);

    byte[]? GetFont(string faceName);
}

/// <summary>
/// The face a family and style resolved to, and whether bold or italic must be simulated.
/// </summary>
public class FontResolverInfo : PdfSharpCore.Fonts.FontResolverInfo
{
    public FontResolverInfo(string faceName) : base(faceName)
    {
    }

    public FontResolverInfo(string faceName, bool mustSimulateBold, bool mustSimulateItalic)
        : base(faceName, mustSimulateBold, mustSimulateItalic)
    {
    }
}

/// <summary>
/// The process-wide font resolvers: a family goes to FontResolver first and, when it returns null,
/// to FallbackFontResolver.
/// </summary>
public static class GlobalFontSettings
{
    private static IFontResolver? _fontResolver;
    private static IFontResolver? _fallbackFontResolver;

    public static IFontResolver? FontResolver
    {
        get => _fontResolver;
        set
        {
            _fontResolver = value;
            PdfSharpCore.Fonts.GlobalFontSettings.FontResolver = FontResolverChain.Instance;
        }
    }

    public static IFontResolver? FallbackFontResolver
    {
        get => _fallbackFontResolver;
        set
        {
            _fallbackFontResolver = value;
            PdfSharpCore.Fonts.GlobalFontSettings.FontResolver = FontResolverChain.Instance;
        }
    }

    /// <summary>
    /// The one resolver PdfSharpCore is given: asks FontResolver, then FallbackFontResolver, and
    /// fetches a face's bytes from the resolver that named it.
    /// </summary>
    private sealed class FontResolverChain : PdfSharpCore.Fonts.IFontResolver
    {
        internal static readonly FontResolverChain Instance = new();

        private readonly ConcurrentDictionary<string, IFontResolver> _faceOwners = new();

        /// <summary>
        /// The family PdfSharpCore asks for when none is named; it is resolved like any other.
        /// </summary>
        public string DefaultFontName => "Arial";

        public PdfSharpCore.Fonts.FontResolverInfo? ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            foreach (var resolver in new[] { _fontResolver, _fallbackFontResolver })
            {
                var info = resolver?.ResolveTypeface(familyName, isBold, isItalic);
                if (info != null)
                {
                    _faceOwners[info.FaceName] = resolver!;
                    return info;
                }
            }

            return null;
        }

        public byte[]? GetFont(string faceName) =>
            _faceOwners.TryGetValue(faceName, out var resolver) ? resolver.GetFont(faceName) : null;
    }
}

/// <summary>
/// The platform's own font lookup. This target has none (no GDI or WPF), so every family is left
/// to the fallback resolver, which reads the installed fonts.
/// </summary>
public static class PlatformFontResolver
{
    public static FontResolverInfo? ResolveTypeface(string familyName, bool bold, bool italic) => null;
}
