using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Cli.Dto;
using Lorlemex.NpxMap.Common.Logging;
using Lorlemex.NpxMap.PreProcessing;

namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// <para>This is used for converting FASTQ files to a count folder. The FASTQ file(s) needs to contain data from one library only
/// which means that the tool generating the FASTQ file needs to split instrument data into libraries if more than one library
/// has been run.</para>
///
/// <para>Input is a json file containing the parameters necessary to map the FASTQ file(s) to counts. This command
/// can also process FASTQ file(s) over stdin. Relative path are resolved against the directory of the json input file.</para>
///
/// <para>#### Example json input format 1:</para>
///
/// <code lang="json">
/// {
///     "inputType": "FastqFiles",
///     "fastqFiles": [
///         "relative/path/to/file_1.fastq.gz",
///         "/absolute/path/to/file_2.fastq.gz"
///     ],
///     "productType": "ExploreHT",
///     "instrumentId": "ABC123",
///     "instrumentType": "DNBSEQT7",
///     "experimentName": "My experiment",
///     "uniqueRunIdentifier": "ABCD1234"
/// }
/// </code>
///
/// <para>#### Example json input format 2:</para>
///
/// <code lang="json">
/// {
///     "inputType": "FastqFolder",
///     "fastqFolder": "/path/to/fastq/files",
///     "productType": "ExploreHT",
///     "instrumentId": "ABC123",
///     "instrumentType": "AVITI",
///     "experimentName": "My experiment",
///     "uniqueRunIdentifier": "ABCD1234"
/// }
/// </code>
///
/// <para>Please see provided json schema files (schemas/fastq.json) for details on the json input specification.</para>
/// </summary>
[Command("fastq", Description = "Perform preprocessing of one or more FASTQ files.")]
[ReadmeExample("npx-map-cli fastq -i input.json -o /path/to/my_counts_folders/")]
[ReadmeExample("gzip -c -d test.fastq.gz | npx-map-cli fastq -i input.json -o /path/to/my_counts_folders/")]
[ReadmeDescription]
public class FastqCommand : ICommand
{
    /// <summary>
    /// json file with settings
    /// </summary>
    [CommandOption("input", 'i', Description = "Input json file specifying what to process.", IsRequired = true)]
    public required FileInfo Input { get; init; }

    /// <summary>
    /// output folder where the count folder will be saved
    /// </summary>
    [CommandOption("output", 'o', Description = "Path of folder in which to save the counts folder, defaults to current working directory if not set.", IsRequired = false)]
    public DirectoryInfo? Output { get; init; }

    /// <inheritdoc />
    public async ValueTask ExecuteAsync(IConsole console)
    {
        // With no -o option the counts folder is written to the current working directory.
        var output = new Output(Output?.FullName);
        var outputDirectory = output.GetDirectory();

        var fastqJson = FastqDto.ParseFromJsonFile(Input, JsonConverters.CreateOptions(false));
        // Relative paths in the json are resolved against the json file's folder; with no folder
        // an empty base is passed.
        var fastqDefinition = fastqJson.Convert(Input.Directory?.FullName ?? string.Empty);

        // The log file sits beside the counts folder and is named from the run identifier, so it
        // is known before processing starts.
        var logFile = Path.Combine(outputDirectory.FullName, fastqDefinition.UniqueRunIdentifier.GetLogFileWithCountsFolder());
        using var loggerFactory = new LoggerFactoryBuilder().ConfigureLogging(logFile);
        var logger = loggerFactory.CreateLogger("NPX Map CLI");

        try
        {
            // Ctrl+C in the console reaches the run through the registered cancellation token.
            var fastqRun = new FastqRun(logger, logFile, fastqDefinition, outputDirectory, console.RegisterCancellationHandler());
            // Passing null as the stream argument of ProcessRun.
            await fastqRun.ProcessRun(null);
        }
        catch (PreProcessingException e)
        {
            // A preprocessing error is logged and reported as a command failure; any other
            // exception escapes.
            logger.LogError(e, "Error occurred during the preprocessing: {Exception}", e.Message);
            throw new CommandException("Error occurred during the preprocessing: " + e.Message);
        }
    }
}
