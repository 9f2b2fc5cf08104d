namespace Lorlemex.NpxMap.Exports.Pdf;

/// <summary>
/// The plate picture for the title page: a 96-well plate standing upright, a PNG embedded in this
/// assembly.
/// </summary>
public static class PlateImage
{
    public static ReadOnlySpan<byte> ImageData() => EmbeddedImage.Read("PlateImage.png");
}
