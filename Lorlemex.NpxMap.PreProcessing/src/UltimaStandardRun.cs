/*
 * Sets up and runs a single-folder run. The constructor logs run details and asks UltimaRunFolder
 * for the one valid histogram file, throwing if there is none or more than one. ProcessRun turns
 * that file into counts files and run metadata written directly into the output folder, with no
 * per-barcode subfolder.
 */
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.PreProcessing;

public class UltimaStandardRun
{
    private readonly ILogger _logger;
    private readonly RunIdentifier _runIdentifier;
    private readonly string _instrumentId;
    private readonly DirectoryInfo _output;
    private readonly UltimaBarcodeId _validBarcode;
    private readonly FileInfo _validFile;

    public UltimaStandardRun(ILogger logger, string logFilePath, DirectoryInfo runFolder,
        DirectoryInfo output, RunMetadataDto runMetadataDto, bool ignoreXml)
    {
        _logger = logger;
        _instrumentId = runMetadataDto.InstrumentId;
        _output = output;
        _runIdentifier = runMetadataDto.RunIdentifier;

        logger.LogInformation("Writing logs to {LogFilePath}", logFilePath);
        logger.LogInformation("Set output directory {Directory}", _output.FullName);
        logger.LogInformation("Processing run {RunIdentifier}", _runIdentifier);
        logger.LogInformation("Instrument type is {InstrumentType}", runMetadataDto.InstrumentType.GetEnumDescription());

        // The folder object is used only for this lookup; its library pool is not kept.
        var (barcodeId, fileInfo) = new UltimaRunFolder(runFolder, ignoreXml, _logger)
            .GetValidStandardHistogramFile();

        _validBarcode = barcodeId;
        _validFile = fileInfo;
    }

    public void ProcessRun(Action<long>? action = null)
    {
        _logger.LogInformation("Parsing {File}", _validFile.FullName);
        new UltimaTrimmerFile(_validFile, _validBarcode, _runIdentifier, GetExperimentName(), _instrumentId, _logger, action)
            .CreateCounts(_output.FullName);
    }
    
    public string GetExperimentName()
    {
        // Unlike a merge run, the name is the barcode alone, with no library pool suffix.
        return _validBarcode.Value;
    }
}
