// Adapter for 005 (MigraDoc 6 is not served): MigraDoc 6's AddImage(string), which MigraDocCore
// takes only as an image source.
using MigraDocCore.DocumentObjectModel.Shapes;
using PdfSharpCore.Utils;
using SixLabors.ImageSharp.PixelFormats;
using ImageSource = MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes.ImageSource;

namespace MigraDoc.DocumentObjectModel.Shapes;

public static class TextFrameExtensions
{
    private const string Base64Prefix = "base64:";

    /// <summary>
    /// Adds an image from a file path, or from the image data itself when the name is "base64:"
    /// followed by the Base64 text of the image file's bytes.
    /// </summary>
    public static Image AddImage(this TextFrame textFrame, string fileName)
    {
        // MigraDocCore reads images through one process-wide image source, set on first use.
        ImageSource.ImageSourceImpl ??= new ImageSharpImageSource<Rgba32>();
        var image = fileName.StartsWith(Base64Prefix, StringComparison.Ordinal)
            ? ImageSource.FromBinary(fileName, () => Convert.FromBase64String(fileName[Base64Prefix.Length..]))
            : ImageSource.FromFile(fileName);
        return textFrame.AddImage(image);
    }
}
