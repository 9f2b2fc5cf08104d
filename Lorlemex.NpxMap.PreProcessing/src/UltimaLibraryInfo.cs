/*
 * Finds the one file ending in _LibraryInfo.xml directly inside a run folder and deserializes it
 * with XmlSerializer through Parse. It exposes the file's Library_Pool attribute and the
 * Index_Label barcodes of samples whose Attribute Value matches lorlemex_explore_ht. The nested
 * mapping classes mirror the XML shape SampleInfo > Samples > Sample > Attribute, so renaming an
 * XmlElement or XmlAttribute name changes what the files must contain.
 */
using System.Xml.Serialization;
using Microsoft.Extensions.Logging;

namespace Lorlemex.NpxMap.PreProcessing;

/// <summary>
/// Reads the single "*_LibraryInfo.xml" in a run folder and keeps the barcodes of samples whose
/// application type is lorlemex_explore_ht; samples of other types are dropped silently.
/// </summary>
public class UltimaLibraryInfo
{
    public string LibraryPool { get; }
    public List<UltimaBarcodeId> Barcodes { get; } = new();

    public UltimaLibraryInfo(DirectoryInfo runFolder, ILogger logger)
    {
        // Only the top level of the run folder is searched, so an XML file inside a subfolder is
        // not found.
        var xmlFiles = Directory
            .EnumerateFiles(runFolder.FullName)
            .Where(f => f.EndsWith("_LibraryInfo.xml"))
            .ToList();

        // Exactly one match is accepted: zero, or two or more, stop processing with a
        // PreProcessingException rather than picking one.
        switch (xmlFiles.Count)
        {
            case 0:
                throw new PreProcessingException("No library info XML file was found in run folder " + runFolder.FullName);
            case > 1:
                throw new PreProcessingException("Too many library info XML files were found in run folder " + runFolder.FullName);
        }

        var libraryInfo = Parse(File.ReadAllText(xmlFiles[0]));
        LibraryPool = libraryInfo.LibraryPool;
        // The type comparison ignores case, so a Value of LORLEMEX_EXPLORE_HT also qualifies.
        foreach (var sample in libraryInfo.Samples.Sample.Where(sample =>
                     sample.Attribute.ApplicationType.Equals("lorlemex_explore_ht", StringComparison.CurrentCultureIgnoreCase)))
        {
            // A label that does not parse is only logged, so the run continues with fewer
            // barcodes.
            if (UltimaBarcodeId.TryParse(sample.UltimaBarcodeId, out var ultimaBarcodeId))
            {
                Barcodes.Add(ultimaBarcodeId.Value);
            }
            else
            {
                logger.LogWarning("Invalid barcode label found in Library XML file: {barcode}", ultimaBarcodeId);
            }
        }
    }

    internal static SampleInfo Parse(string input)
    {
        try
        {
            var serializer = new XmlSerializer(typeof(SampleInfo));

            using var reader = new StringReader(input);
            // A null result from Deserialize is thrown here and then rewrapped by the catch below,
            // so callers see one PreProcessingException type for every parse failure.
            return (SampleInfo)(serializer.Deserialize(reader) ?? throw new PreProcessingException("Unable to parse XML"));
        }
        catch (Exception e)
        {
            throw new PreProcessingException("Input XML format is not correct or could not be parsed", e);
        }
    }

    [XmlRoot("SampleInfo")]
    public class SampleInfo
    {
        /// <summary>
        /// Unlike the other members this one is not required, so a missing attribute leaves it null
        /// and callers that need it must check.
        /// </summary>
        [XmlAttribute("Library_Pool")]
        public string LibraryPool { get; set; }

        [XmlElement("Samples")]
        public required SamplesMapping Samples { get; set; }
    }

    public class SamplesMapping
    {
        [XmlElement("Sample")]
        public required List<SampleMapping> Sample { get; set; }
    }

    public class SampleMapping
    {
        [XmlElement("Attribute")]
        public required AttributeMapping Attribute { get; set; }

        [XmlAttribute("Index_Label")]
        public required string UltimaBarcodeId { get; set; }
    }

    public class AttributeMapping
    {
        [XmlAttribute("Value")]
        public required string ApplicationType { get; set; }
    }
}
