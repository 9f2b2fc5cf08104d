/*
 * Pairs the histogram files of two run folders by barcode so that each barcode's two files are
 * merged into one set of counts. The constructor scans both folders through UltimaRunFolder,
 * filling _histogramFiles (barcode to file list) and _libraryPoolIds. It then rejects the run
 * unless both folders agree on the library pool and the same two barcodes appear in each.
 * ProcessRun writes counts per barcode into that barcode's own subfolder, and GetExperimentNames
 * yields the same names that ProcessRun uses.
 */
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.PreProcessing;

public class UltimaMergeRun
{
    private readonly ILogger _logger;
    private readonly RunIdentifier _runIdentifier;
    private readonly string _instrumentId;
    private readonly DirectoryInfo _output;
    private readonly bool _ignoreXml;
    /// <summary>
    /// Collects files from both folders under one key; after construction every list holds exactly
    /// two files, one per folder.
    /// </summary>
    private readonly Dictionary<UltimaBarcodeId, List<FileInfo>> _histogramFiles = new();
    /// <summary>
    /// A set, so equal pools from both folders collapse to one entry; it stays empty when the XML
    /// is ignored.
    /// </summary>
    private readonly HashSet<string> _libraryPoolIds = [];

    public UltimaMergeRun(ILogger logger, string logFilePath, DirectoryInfo firstRunFolder, DirectoryInfo secondRunFolder,
        DirectoryInfo output, RunMetadataDto runMetadataDto, bool ignoreXml)
    {
        _logger = logger;
        _instrumentId = runMetadataDto.InstrumentId;
        _output = output;
        _runIdentifier = runMetadataDto.RunIdentifier;
        _ignoreXml = ignoreXml;

        logger.LogInformation("Writing logs to {LogFilePath}", logFilePath);
        logger.LogInformation("Set output directory {Directory}", _output.FullName);
        logger.LogInformation("Processing run {RunIdentifier}", _runIdentifier);
        logger.LogInformation("Instrument type is {InstrumentType}", runMetadataDto.InstrumentType.GetEnumDescription());

        ProcessRunFolder(firstRunFolder);
        ProcessRunFolder(secondRunFolder);

        // More than one entry means the two LibraryInfo.xml files named different pools.
        if (_libraryPoolIds.Count > 1)
        {
            throw new PreProcessingException("Differing Library_Pool values between runs found: " + string.Join(", ", _libraryPoolIds));
        }

        // Each folder already yielded exactly two files, four in total, so requiring two keys with
        // two files each means both folders hold the same two barcodes. Example: folder one has B1
        // and B2 and folder two has B1 and B3, which gives three keys and an exception.
        if (_histogramFiles.Count != 2 || _histogramFiles.Count(h => h.Value.Count == 2) != 2)
        {
            throw new PreProcessingException("Could not detect two matching pairs histogram files with the same ultima barcode");
        }
    }

    private void ProcessRunFolder(DirectoryInfo runFolder)
    {
        _logger.LogInformation("Processing directory {Directory}", runFolder.FullName);
        var ultimaRunFolder = new UltimaRunFolder(runFolder, _ignoreXml, _logger);
        var validMergeHistogramFiles = ultimaRunFolder.GetValidMergeHistogramFiles();
        var libraryPoolId = ultimaRunFolder.GetLibraryPool();
        
        // With the XML ignored, the pool is neither required nor recorded, which later leaves
        // experiment names without a pool suffix.
        if (!_ignoreXml)
        {
            if (string.IsNullOrWhiteSpace(libraryPoolId))
            {
                throw new PreProcessingException("Library_Pool is not set in LibraryInfo.xml in " + runFolder.FullName);
            }

            _libraryPoolIds.Add(libraryPoolId);
        }

        foreach (var (ultimaBarcode, histogramFileInfo) in validMergeHistogramFiles)
        {
            if (_histogramFiles.TryGetValue(ultimaBarcode, out var fileInfoList))
            {
                fileInfoList.Add(histogramFileInfo);
            }
            else
            {
                _histogramFiles.Add(ultimaBarcode, new List<FileInfo> { histogramFileInfo });
            }
        }
    }

    public void ProcessRun(Action<long>? action = null)
    {
        // The constructor allows at most one pool, so the first is the only one; it is null when
        // the XML was ignored.
        var libraryPoolId = _libraryPoolIds.FirstOrDefault();

        foreach (var histogramFiles in _histogramFiles)
        {
            var experimentName = CreateExperimentName(histogramFiles.Key, libraryPoolId);
            // Each barcode gets its own subfolder named after its value, so the two barcodes'
            // counts and metadata files do not overwrite each other.
            var outputPath = Path.Combine(_output.FullName, histogramFiles.Key.Value);
            Directory.CreateDirectory(outputPath);
            new UltimaTrimmerFile(histogramFiles.Value, histogramFiles.Key, _runIdentifier, experimentName, _instrumentId, _logger, action)
                .CreateCounts(outputPath);
        }
    }

    public IEnumerable<string> GetExperimentNames() => _histogramFiles.Select(f =>
        CreateExperimentName(f.Key, _libraryPoolIds.FirstOrDefault()));

    private static string CreateExperimentName(UltimaBarcodeId barcodeId, string? libraryPoolId)
    {
        // Example: barcode value B1 with pool P7 gives B1_P7; with no pool it gives B1.
        return barcodeId.Value + (libraryPoolId == null ? "" : "_" + libraryPoolId);
    }
}
