/*
 * Stores product configurations as encrypted, compressed protobuf blobs and reads them back. To
 * write, each configuration is converted to a PanelData message, serialized through a GZip stream
 * and then passed to Encryption.Encrypt. The multi-configuration writer puts each blob in a zip
 * entry named after its product type, while the single-configuration writer writes one blob
 * directly to the file without a zip. To read, the steps run in reverse: Decrypt, decompress and
 * parse. The stored version and minimum version are then checked against
 * SoftwareInformation.Current before the message is converted back.
 */
using System.IO.Compression;
using Google.Protobuf;

namespace Lorlemex.NpxMap.Common;

public static class FileOperations
{
    private const string FileType = "dat";

    public static void WritePanelDataArchive(string file, IEnumerable<ProductConfiguration> panelDataFiles)
    {
        using var outputStream = new FileStream(file, FileMode.Create);
        using var archive = new ZipArchive(outputStream, ZipArchiveMode.Create);

        foreach (var configuration in panelDataFiles)
        {
            // The entry name comes from the product type and the "dat" extension, so Explore3072
            // is stored as "Explore3072.dat"; the single-product reader looks entries up by the
            // same pattern.
            var entry = archive.CreateEntry($"{configuration.ProductType}.{FileType}", CompressionLevel.Fastest);
            using var entryStream = entry.Open();

            var panelDataBytes = GetPanelDataBytes(configuration.Into());
            entryStream.Write(panelDataBytes, 0, panelDataBytes.Length);
        }
    }

    public static void WritePanelDataArchive(string file, ProductConfiguration configuration)
    {
        var panelDataBytes = GetPanelDataBytes(configuration.Into());
        File.WriteAllBytes(file, panelDataBytes);
    }

    private static byte[] GetPanelDataBytes(Proto.PanelData panelData)
    {
        byte[] bytes;

        using (var msArray = new MemoryStream())
        {
            // The inner using must dispose the GZipStream before ToArray, so that the final
            // compressed block and footer are flushed into msArray; reading the array any earlier
            // gives truncated data.
            using (var gzipStream = new GZipStream(msArray, CompressionMode.Compress))
            {
                panelData.WriteTo(gzipStream);
            }

            bytes = msArray.ToArray();
        }

        return Encryption.Encrypt(bytes);
    }

    public static List<ProductConfiguration> ReadPanelDataArchive(string file)
    {
        using var inputStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
        using var archive = new ZipArchive(inputStream, ZipArchiveMode.Read);

        // ToList runs ReadEntry on every entry, whatever its name, while the archive is still
        // open; the lazy Select alone would run only after disposal.
        return archive.Entries.Select(ReadEntry).ToList();
    }

    public static ProductConfiguration ReadPanelDataArchive(string file, ProductType productType)
    {
        using var inputStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
        using var archive = new ZipArchive(inputStream, ZipArchiveMode.Read);

        // GetEntry returns null for a missing name, and that null is turned into an
        // ExploreException that names the product type.
        return ReadEntry(
            archive.GetEntry($"{productType}.{FileType}") ??
            throw new ExploreException($"No data found for product type {productType} in panel data archive"));
    }

    private static ProductConfiguration ReadEntry(ZipArchiveEntry entry)
    {
        using var entryStream = entry.Open();
        using var entryMs = new MemoryStream();
        entryStream.CopyTo(entryMs);

        var panelData = ReadPanelData(entryMs.ToArray());
        // The version strings are parsed with System.Version, which throws on malformed text; the
        // check below runs before any conversion.
        var version = new Version(panelData.Version);
        var minimumVersion = new Version(panelData.MinimumVersion);
        SoftwareInformation.Current.ValidatePanelArchive(version, minimumVersion);

        return panelData.Into();
    }

    private static Proto.PanelData ReadPanelData(byte[] bytes)
    {
        // This undoes GetPanelDataBytes in reverse order: decrypt first, then decompress, then
        // parse.
        var crypt = Encryption.Decrypt(bytes);

        using var inputMs = new MemoryStream(crypt);
        using var gzipStream = new GZipStream(inputMs, CompressionMode.Decompress);
        return Proto.PanelData.Parser.ParseFrom(gzipStream);
    }
}
