/*
 * Merges two Ultima run folders into counts output. It checks that exactly two folders were given,
 * builds one run identifier from their folder names, and opens a log file named after that
 * identifier inside the output folder. It then hands both folders, the output directory and UG100
 * run metadata to UltimaMergeRun, which does the merging. A PreProcessingException raised by the
 * run is logged and turned into a CommandException; one raised while building the identifier
 * happens before logging exists and propagates unchanged.
 */
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Common.Logging;
using Lorlemex.NpxMap.PreProcessing;

namespace Lorlemex.NpxMap.Cli;

// The readme text below is documentation only; none of the folder-layout or filename rules it
// describes are checked in this class.
[Command("ultima merge", Description = "Perform preprocessing of two Ultima run folders with merge")]
[ReadmeDescription(
@"This command is used for converting two Ultima run folders with two trimmer histogram files each into counts by 
merging histogram files with the same barcode label. The result is two counts folders named after the barcode label.

#### Input 

The input for this command is two distinct paths to run folder paths. Each of the two run folders is expected to contain 
two subfolders, and each subfolder should contain one histogram file. A histogram filename should have the format: 
`{BARCODE_LABEL}-FBC_name-RBC_name-sample_index_name_hist.csv` where `BARCODE_LABEL` should follow the format `XDDDD`, 
where `X` is a letter (A-Z) and `D` represents digits (e.g., Z0123). The pairs of subfolders in a run folder are expected to 
have different ultima barcodes, but they should have one matching barcode in a subfolder in the other run folder. Each 
Run folder is also expected to have a `{RunId}_LibraryInfo.xml`. This is used to validate the mapping of runs. If a 
`{RunId}_LibraryInfo.xml` is not present, the validation can be bypassed with the `--ignore-xml` flag. The LibraryInfo XML 
files are expected to both define the same `Library_Pool` value.

Example of the expected file structure:
```
.
├── 401234-20240608-1441
│  ├── 401234-NA12878-Z0025-CTCGAGATTGATGAT
│  |  ├── Z0025-FBC_name-RBC_name-sample_index_name_hist.csv
│  │  └── ...
│  ├── 401234-NA12878-Z0027-CTCGAGATTGATGAT
│  |  ├── Z0027-FBC_name-RBC_name-sample_index_name_hist.csv
│  │  └── ...
│  ├── 401234_LibraryInfo.xml
│  └── ... 
└── 402345-20240608-1441
   ├── 402345-NA12878-Z0025-CTCGAGATTGATGAT
   |  ├── Z0025-FBC_name-RBC_name-sample_index_name_hist.csv
   │  └── ...
   ├── 402345-NA12878-Z0027-CTCGAGATTGATGAT
   |  ├── Z0027-FBC_name-RBC_name-sample_index_name_hist.csv
   │  └── ...
   ├── 402345.xml
   └── ... 
```

#### Output

The counts from histogram files with the same Ultima barcode are merged, resulting in two output folders named after 
the corresponding Ultima barcodes.

Example:
Given the input folders:
```
{RunIdA}-{TimeStampA}/{RunIdA}_LibraryInfo.xml 
                     /{RunIdA}-{*}-{BarcodeOne}-{[CTGA]+}/{BarcodeOne}-FBC_name-RBC_name-sample_index_name_hist.csv
                     /{RunIdA}-{*}-{BarcodeTwo}-{[CTGA]+}/{BarcodeTwo}-FBC_name-RBC_name-sample_index_name_hist.csv
{RunIdB}-{TimeStampB}/{RunIdB}_LibraryInfo.xml
                     /{RunIdB}-{*}-{BarcodeOne}-{[CTGA]+}/{BarcodeOne}-FBC_name-RBC_name-sample_index_name_hist.csv
                     /{RunIdB}-{*}-{BarcodeTwo}-{[CTGA]+}/{BarcodeTwo}-FBC_name-RBC_name-sample_index_name_hist.csv 
```
The histogram files sharing the same barcode will be merged meaning that the file with the path: 
```
{RunIdA}-{TimeStampA}/{RunIdA}-{*}-{BarcodeOne}-{[CTGA]+}/{BarcodeOne}-FBC_name-RBC_name-sample_index_name_hist.csv
```
will be merged with the file with the path 
```
{RunIdB}-{TimeStampB}/{RunIdB}-{*}-{BarcodeOne}-{[CTGA]+}/{BarcodeOne}-FBC_name-RBC_name-sample_index_name_hist.csv
```
and 
```
{RunIdA}-{TimeStampA}/{RunIdA}-{*}-{BarcodeTwo}-{[CTGA]+}/{BarcodeTwo}-FBC_name-RBC_name-sample_index_name_hist.csv
```
with
```
{RunIdB}-{TimeStampB}/{RunIdB}-{*}-{BarcodeTwo}-{[CTGA]+}/{BarcodeTwo}-FBC_name-RBC_name-sample_index_name_hist.csv
```
Note: Histogram files from different run folders will be merged.

The resulting output from this will be two folders named `BarcodeOne` and  `BarcodeTwo`. Each of these folders contains 
a set of counts files and a `run_metadata.json` file.

Counts files are named according to the pattern:
```
counts_{DATE}_{BARCODE_LABEL}_L1_P{INDEX_PLATE}_{ASSAY_LIBRARY}.csv
```
Where `DATE` is the date that the counts file was created and the `BARCODE_LABEL` is the barcode label present in the histogram  
filename. `INDEX_PLATE` can be `A` or `B` and `ASSAY_LIBRARY` can be Block 1-8.

Ultima file format
The histogram file is expected to be a csv file separated by `,` and contain four columns named `FBC_name`, `RBC_name`, 
`sample_index_name` and `count`. Where the `FBC_name` column contains the detected forward barcodes separated by a `+`. 
The `RBC_name` column contains the detected reverse barcodes separated by a `+`. The `sample_index_name` column contains 
the detected sample index, and the `count` column contains the number of occurrences of the combination in the row.")]
[ReadmeExample("ultima merge -i /path/to/ultima_runFolder1/ /path/to/ultima_runFolder2/ -o /path/to/my_counts_folders/")]
public class UltimaMergeCommand : ICommand
{
    // CliFx collects every value given after -i into this sequence; the option itself does not
    // limit how many, so the count of two is enforced in ExecuteAsync.
    [CommandOption("input", 'i', IsRequired = true, 
        Description = "Input Ultima run folders to process.")]
    public required IEnumerable<DirectoryInfo> Input { get; init; }
    
    [CommandOption("output", 'o', IsRequired = true, 
        Description = "Path of folder in which to save the counts folders")]
    public required DirectoryInfo Output { get; init; }
    
    // Left null when omitted; ExecuteAsync then substitutes "NA".
    [CommandOption("instrument-id", IsRequired = false, 
        Description = "Optional instrument id to annotate the run with, will be present in generated run_metadata.json")]
    public string? InstrumentId { get; init; }
    
    // A switch: present means true, absent means false. It is passed straight to UltimaMergeRun.
    [CommandOption("ignore-xml", IsRequired = false,
        Description = "Override xml check. The xml file is usually read to gain information about if the run is a HT run or not. This flag overwrites that check.")]
    public bool IgnoreXml { get; init; }
    public ValueTask ExecuteAsync(IConsole console)
    {
        // Exactly two are needed because the run later takes First() as one folder and Last() as
        // the other; with two items these are the folders in the order typed.
        if (Input.Count() != 2)
        {
            throw new CommandException(
                $"Two run folders must be given, {Input.Count()} were provided");
        }

        RunIdentifier runIdentifier;
        try
        {
            // The identifier is the two folder names joined by "_" in input order, e.g.
            // 401234-20240608-1441 and 402345-20240608-1441 give
            // "401234-20240608-1441_402345-20240608-1441". Swapping the -i arguments therefore
            // changes the identifier.
            runIdentifier = new RunIdentifier(String.Join("_", Input.Select(d => d.Name)));
        }
        catch (ExploreValidationException e)
        {
            // This is thrown outside the later try block and before the logger exists, so it is
            // neither logged nor converted into a CommandException here.
            throw new PreProcessingException("Error converting run folder names to a run identifier: " + e.Message);
        }
        
        // The log file name comes from the run identifier, so it must be built after the
        // identifier succeeds.
        var logFile = Path.Combine(Output.FullName, runIdentifier.GetLogFile());
        // The using declaration disposes the factory when ExecuteAsync exits, including when an
        // exception leaves the method.
        using var loggerFactory = new LoggerFactoryBuilder()
            .ConfigureLogging(logFile);
        var logger = loggerFactory.CreateLogger("NPX Map CLI");

        // Metadata is fixed to the UG100 instrument type regardless of input; only the instrument
        // id comes from the command line.
        var runMetaData = new RunMetadataDto()
        {
            RunIdentifier = runIdentifier,
            InstrumentId = InstrumentId ?? "NA",
            InstrumentType = InstrumentType.UG100,
        };

        try
        {
            // Output here is the type, not the property of the same name; only its GetDirectory()
            // result is passed to the run.
            var outputFolder = new Output(Output.FullName);
            // Argument order matters: the first and second run folders are passed separately, and
            // IgnoreXml lets the run skip the LibraryInfo XML check.
            var run = new UltimaMergeRun(logger, logFile, Input.First(), Input.Last(), outputFolder.GetDirectory(), runMetaData, IgnoreXml);
            // A PreProcessingException from the run is logged and reported as a command failure;
            // other exception types are not caught here.
            run.ProcessRun(null);
        }
        catch (PreProcessingException e)
        {
            // Logging the exception object puts the failure, with its stack, into the run's log
            // file before the console report.
            logger.LogError(e, "Error occurred during the preprocessing: {Exception}",  e.Message);
            // A CommandException created with the default arguments makes CliFx print the message
            // and end with a non-zero exit code.
            throw new CommandException("Error occurred during the preprocessing: " + e.Message);
        }
        
        // All work above runs synchronously, so an already completed ValueTask is returned.
        return new ValueTask();
    }
}
