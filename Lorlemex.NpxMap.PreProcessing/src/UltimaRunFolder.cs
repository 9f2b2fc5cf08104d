/*
 * Finds the trimmer histogram CSV files in a run folder and checks that their number suits a
 * standard run (exactly one) or a merge run (exactly two). The constructor loads UltimaLibraryInfo
 * unless the XML is ignored, then scans the folder once. Both getters check that same stored list.
 * GetLibraryPool returns the pool read from the XML, or null when the XML was skipped.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;

namespace Lorlemex.NpxMap.PreProcessing;

public class UltimaRunFolder
{
    private readonly DirectoryInfo _runFolder;
    private readonly bool _ignoreXml;
    private readonly UltimaLibraryInfo? _libraryInfo;
    /// <summary>
    /// Filled once in the constructor with a List, so the repeated Count and Any calls in the
    /// getters do not rescan the disk.
    /// </summary>
    private readonly IEnumerable<(UltimaBarcodeId barcode, FileInfo fileInfo)> _validHistogramFiles;

    public UltimaRunFolder(DirectoryInfo runFolder, bool ignoreXml, ILogger logger)
    {
        _runFolder = runFolder;
        _ignoreXml = ignoreXml;
        // Must come before the scan, which reads _libraryInfo; building it throws if the folder
        // lacks exactly one library info XML.
        _libraryInfo = ignoreXml ? null : new UltimaLibraryInfo(runFolder, logger);
        _validHistogramFiles = FindValidHistogramFiles();
    }

    private IEnumerable<(UltimaBarcodeId, FileInfo)> FindValidHistogramFiles()
    {
        List<(UltimaBarcodeId, FileInfo)> files = new();
        // Only files one level down, in direct subfolders of the run folder, are considered; files
        // in the run folder itself or deeper are skipped.
        foreach (var directory in _runFolder.GetDirectories())
        {
            foreach (var file in directory.GetFiles())
            {
                // A file must have the histogram suffix and a barcode readable from its name;
                // anything else is skipped without a log entry.
                if (!file.Name.EndsWith("-FBC_name-RBC_name-sample_index_name_hist.csv") ||
                    !UltimaBarcodeId.TryGetBarcodeFromFilename(file.Name, out var barcode))
                {
                    continue;
                }

                // With the XML in use, the barcode must be one of the lorlemex_explore_ht barcodes
                // listed there, so histograms of other samples are left out.
                if (_ignoreXml || (_libraryInfo != null && _libraryInfo.Barcodes.Contains(barcode.Value)))
                {
                    files.Add((barcode.Value, file));   
                }
            }
        }

        return files;
    }

    public (UltimaBarcodeId barcodeId, FileInfo fileInfo) GetValidStandardHistogramFile()
    {
        if (!_validHistogramFiles.Any())
        {
            throw new PreProcessingException((_ignoreXml ? "No trimmer histogram file with valid filename were found.":
                  "No trimmer histogram file assigned as a HT run in the LibraryInfo.xml file were found.")
              + " The filename of histogram files needs to have the format {BARCODE_LABEL}-FBC_name-RBC_name-sample_index_name_hist.csv.");
        }

        if (_validHistogramFiles.Count() > 1)
        {
            throw new PreProcessingException("Multiple trimmer histogram files detected, only one is allowed.");
        }

        return _validHistogramFiles.First();
    }

    public IEnumerable<(UltimaBarcodeId barcodeId, FileInfo fileInfo)> GetValidMergeHistogramFiles()
    {
        // Zero files, one file, or more than two files each throw; only exactly two passes.
        switch (_validHistogramFiles.Count())
        {
            case 0:
                throw new PreProcessingException((_ignoreXml ? "No trimmer histogram file with valid filename were found.":
                      "No trimmer histogram file assigned as a HT run in the LibraryInfo.xml file were found.")
                  + " The filename of histogram files needs to have the format {BARCODE_LABEL}-FBC_name-RBC_name-sample_index_name_hist.csv.");
            case 1:
                throw new PreProcessingException(_ignoreXml ? "Only one trimmer histogram file with valid filename were found, two are required for the merge.":
                      "Only one trimmer histogram file assigned as a HT run in the LibraryInfo.xml file were found, two are required for the merge."
                      + " The filename of histogram files needs to have the format {BARCODE_LABEL}-FBC_name-RBC_name-sample_index_name_hist.csv.");
            case 2:
                break;
            default:
                throw new PreProcessingException("Too many trimmer histogram files detected, only two per run folder is allowed.");
        }

        return _validHistogramFiles;
    }

    public string? GetLibraryPool()
    {
        return _libraryInfo?.LibraryPool;
    }
}
