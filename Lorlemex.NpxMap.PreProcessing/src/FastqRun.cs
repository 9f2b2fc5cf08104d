/*
 * Drives one FASTQ run: logs the run settings, has a Fastq instance process the input files, then
 * writes the counts folder into the output directory with metadata taken from the definition.
 */
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.PreProcessing;

public class FastqRun
{
    private readonly ILogger _logger;
    private readonly DirectoryInfo _output;
    private readonly FastqDefinition _fastqDefinition;
    private readonly CancellationToken _cancellationToken;

    public FastqRun(
        ILogger logger,
        string logFilePath,
        FastqDefinition fastqDefinition,
        DirectoryInfo output,
        CancellationToken cancellationToken)
    {
        _logger = logger;
        _fastqDefinition = fastqDefinition;
        _output = output;
        _cancellationToken = cancellationToken;
        
        // The log path is only reported here; it is not stored.
        _logger.LogInformation("Writing logs to {LogFilePath}", logFilePath);
    }

    public async Task ProcessRun(Action<long>? action = null)
    {
        _logger.LogInformation("Processing run {RunIdentifier}", _fastqDefinition.UniqueRunIdentifier);
        _logger.LogInformation("Instrument type is {InstrumentType}", _fastqDefinition.InstrumentType.GetEnumDescription());
        _logger.LogInformation("Input method used is {InputType}", _fastqDefinition.InputType);
        _logger.LogInformation("Given product is {ProductType}", _fastqDefinition.ProductType.GetEnumDescription());
        
        // The progress callback is handed on as given, including when it is null.
        var fastq = new Fastq(_fastqDefinition, action!);
        await fastq.Start(_logger, _cancellationToken);
        // Called only after Start's task completes; the cancellation token is passed to Start but
        // not to this write.
        fastq.WriteCountsFolder(_logger, _output, _fastqDefinition.ToRunMetadataDto());
    }
}
