namespace Lorlemex.NpxMap.Exports.Pdf;

/// <summary>
/// The Lorlemex wordmark for the title page: a white PNG on a transparent background, embedded in
/// this assembly.
/// </summary>
public static class LorlemexLogo
{
    public static ReadOnlySpan<byte> ImageData() => EmbeddedImage.Read("LorlemexLogo.png");
}

/// <summary>
/// Reads a PNG embedded under Resources.
/// </summary>
internal static class EmbeddedImage
{
    internal static byte[] Read(string fileName)
    {
        using var stream = typeof(EmbeddedImage).Assembly.GetManifestResourceStream($"Lorlemex.NpxMap.Exports.Pdf.Resources.{fileName}")!;
        using var memory = new MemoryStream();
        stream.CopyTo(memory);
        return memory.ToArray();
    }
}
