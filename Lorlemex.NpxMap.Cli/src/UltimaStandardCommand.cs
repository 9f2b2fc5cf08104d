/*
 * Converts an Ultima run folder into a counts folder by resolving the output location, deriving a
 * run identifier from the input folder's name, and setting up file logging under that location. It
 * then builds run metadata and hands everything to UltimaStandardRun.ProcessRun. The run
 * identifier must be created first, because the log file's name comes from it. A
 * PreProcessingException raised during processing is logged and then rethrown as a
 * CommandException, so the CLI reports the run as failed.
 */
using System.IO;
using System.Threading.Tasks;
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Common.Logging;
using Lorlemex.NpxMap.Exports;
using Lorlemex.NpxMap.Exports.Pdf;
using Lorlemex.NpxMap.PreProcessing;

namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// This command is used to convert an Ultima run folder to a counts folder.
/// It processes the HistogramFile to generate counts files and metadata.
/// </summary>
[Command("ultima standard", Description = "Perform preprocessing of an Ultima run folder")]
[ReadmeDescription("""
                          This is used for converting an Ultima run folder with a trimmer histogram file to a counts folder. 
                          The output is stored in the same folder as the input folder unless --output is given.

                          #### Output

                          Counts files are named according to the pattern:

                          ```
                          counts_{DATE}_{BARCODE_LABEL}_L1_P{INDEX_PLATE}_{ASSAY_LIBRARY}.csv
                          ```

                          where DATE is the date that the counts file was created and the BARCODE_LABEL is the barcode label present in the trimmer 
                          filename in the subfolder in the Ultima run folder. INDEX_PLATE can be A or B and ASSAY_LIBRARY can be Block 1-8.

                          The field `runIdentifier` in the `run_metadata.json` will consist of the folder name of the provided run folder and the field 
                          `experimentName` will be the BARCODE_LABEL.

                          #### Ultima folder structure and file formats

                          The run folder is expected to contain a `{RUN_ID}_LibraryInfo.xml` where RUN_ID is the id of the run. It also needs to contain 
                          a subfolder containing the trimmer histogram csv file. If the program is run with the `--override-xml` flag, there is 
                          no need to have the xml file.

                          The trimmer histogram file is expected to be located in a subfolder in the Ultima run folder and have the filename 
                          `{BARCODE_LABEL}-FBC_name-RBC_name-sample_index_name_hist.csv` where BARCODE_LABEL should follow the format `XDDDD`, 
                          where `X` is a letter (A-Z) and `D` represents digits (e.g., Z0123).

                          The csv file is expected to be separated by `,` and contain four columns named `FBC_name`, `RBC_name`, 
                          `sample_index_name` and `count`. Where the `FBC_name` column contains the detected forward barcodes separated by a `+`. 
                          The `RBC_name` column contains the detected reverse barcodes separated by a `+`. The `sample_index_name` column contains 
                          the detected sample index, and the `count` column contains the number of occurrences of the combination in the row.
                          """)]
[ReadmeExample("npx-map-cli ultima standard -i /path/to/ultima_runFolder/ -o /path/to/my_counts_folders/")]
public class UltimaStandardCommand : ICommand
{
    /// <summary>
    /// The run folder to be processed.
    /// </summary>
    [CommandOption("input", 'i', IsRequired = true, Description = "Input Ultima run folder to process.")]
    public required DirectoryInfo Input { get; init; }

    /// <summary>
    /// The output directory where the counts folder and other output files will be stored.
    /// </summary>
    [CommandOption("output", 'o', IsRequired = false,
        Description = "Path of folder in which to save the counts folder, defaults to the Ultima run folder if not set.")]
    public DirectoryInfo? Output { get; init; }

    /// <summary>
    /// The instrument id, can be used to mark the instrument that produced the data. Not required.
    /// </summary>
    [CommandOption("instrument-id", IsRequired = false,
        Description = "Optional instrument id to annotate the run with, will be present in generated run_metadata.json")]
    public string? InstrumentId { get; init; }

    /// <summary>
    /// Setting this flag will cause the program to ignore the validation that tries to
    /// see if the xml matches the run description that UltimaRunDescriptionExtensions.GetRunDescriptionFromXml
    /// has.
    /// </summary>
    [CommandOption("ignore-xml", IsRequired = false,
        Description =
            "Override xml check. The xml file is usually read to gain information about if the run is a HT run or not. This flag overwrites that check.")]
    public bool IgnoreXml { get; init; }

    /// <inheritdoc />
    public ValueTask ExecuteAsync(IConsole console)
    {
        // When --output is omitted, the input folder's full path is used, so the log and counts
        // output are written next to the input data.
        var outputDir = new Output(Output?.FullName ?? Input.FullName);
        // The log file and the preprocessing output both go into this directory.
        var directory = outputDir.GetDirectory();

        RunIdentifier runIdentifier;
        try
        {
            // Only the folder's own name is used, not its full path: for /data/ultima/run_folder
            // the identifier is built from "run_folder".
            runIdentifier = new RunIdentifier(Input.Name);
        }
        catch (ExploreValidationException e)
        {
            // This is thrown before the logger exists and outside the later try block. It is
            // therefore not logged, and it reaches the caller as a PreProcessingException rather
            // than a CommandException.
            throw new PreProcessingException(
                $"Error converting run folder name to a run identifier: {e.Message}");
        }

        // The log file sits in the output directory and is named from the run identifier, so this
        // step must follow the identifier's validation.
        var logFilePath = Path.Combine(directory.FullName, runIdentifier.GetLogFile());
        var loggerFactory = new LoggerFactoryBuilder().ConfigureLogging(logFilePath);
        // The logger uses the command's class name as its category, and the same instance is
        // passed into the run processing.
        var logger = loggerFactory.CreateLogger(nameof(UltimaStandardCommand));

        // InstrumentId falls back to the literal "NA" when the option is not given, and the
        // instrument type is always UG100 for this command.
        var runMetadataWriterDto = new RunMetadataDto
        {
            RunIdentifier = runIdentifier,
            InstrumentId = InstrumentId ?? "NA",
            InstrumentType = InstrumentType.UG100
        };
        // Preprocessing failures are written to the log and reported as a command failure.
        try
        {
            // IgnoreXml is passed straight through. The decision whether to read the LibraryInfo
            // xml is made inside UltimaStandardRun.
            new UltimaStandardRun(logger, logFilePath, Input, directory, runMetadataWriterDto, IgnoreXml)
                .ProcessRun();
        }
        catch (PreProcessingException e)
        {
            // Only PreProcessingException is caught here. Any other exception propagates without
            // this log entry.
            logger.LogError(e, "Error occurred during the preprocessing: {Exception}", e.Message);
            throw new CommandException("Error occurred during the preprocessing: " + e.Message);
        }

        // All the work above runs synchronously, so an already completed ValueTask is returned.
        return default;
    }
}
