/*
 * Loads a project and writes the requested export files into one output directory. Before writing,
 * it checks the datetime format, loads panel data, checks for overlapping plates and recalculates
 * every run unit when the project asks for it. A single ParquetFile serves the NPX, Extended NPX
 * and CLI data export writes, each with its own export profile, while the report and CSV files are
 * built separately from the run unit data. Exports are written one after another in a fixed order,
 * and a failure stops the remaining ones but keeps the files already written.
 */
namespace Lorlemex.NpxMap.Cli;

using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Exports;
using Lorlemex.NpxMap.Exports.Pdf;
using Lorlemex.NpxMap.Project;

[Command("project export", Description = "Loads a project and exports the files specified.")]
[ReadmeDescription(@"This verb operates on an Explore project folder to retrieve relevant output files. More than one file at a time may be
exported by including one or more argument switches. If no file switches are provided the program exports the default
project data file in [Apache Parquet](https://parquet.apache.org/) format.

For documentation of NPX file and Extended NPX file, please refer to the user 
guide for NPX™ Map found [here](https://vendor.example/resources-support/document-download-center/#manuals-instructions)

Output files per default follow the naming convention: {PROJECT_NAME}_{FILE_TYPE}_{DATETIME}.{FILE_EXTENSION}

* The ""PROJECT_NAME"" portion may be altered with the `prefix` argument
* The ""DATETIME"" portion may be altered with the `datetime-format` argument")]
[ReadmeExample("npx-map-cli project export -i path/to/projectfolder -o path/to/output --npx --analysis-report")]
public class ProjectExportCommand(
    ProjectFactory projectFactory,
    PanelService panelService,
    ILogger<ProjectExportCommand> logger) : ICommand
{
    [CommandOption("input", 'i', IsRequired = true,
        Description = "Path to project folder.")]
    public required DirectoryInfo Input { get; init; }

    [CommandOption("output", 'o', IsRequired = false,
        Description = "Name of folder in which to save files, defaults to working directory if not set.")]
    public DirectoryInfo? Output { get; init; }

    [CommandOption("analysis-report", IsRequired = false,
        Description = "Exports analysis report in pdf format.")]
    public bool AnalysisReport { get; init; }

    [CommandOption("npx", IsRequired = false,
        Description = "Exports the NPX file in parquet format.")]
    public bool Npx { get; init; }

    [CommandOption("npx-csv", IsRequired = false,
        Description = "Exports the NPX file in csv format.")]
    public bool NpxCsv { get; init; }

    [CommandOption("extended-npx", IsRequired = false,
        Description = "Exports the Extended NPX file in parquet format.")]
    public bool ExtendedNpx { get; init; }

    [CommandOption("extended-npx-csv", IsRequired = false,
        Description = "Exports the Extended NPX file in csv format.")]
    public bool ExtendedNpxCsv { get; init; }

    [CommandOption("cli-data-export", IsRequired = false,
        Description = "Exports the CLI data export file in parquet format.")]
    public bool CliDataExport { get; init; }

    public bool CliDataExportInternal { get; init; }

    [CommandOption("all", IsRequired = false,
        Description = "True if all available artifacts should be exported, if false only the specified files will be exported.")]
    public bool All { get; init; }

    [CommandOption("prefix", IsRequired = false,
        Description = "Sets the prefix of the output filenames, default is the project name.")]
    public string? Prefix { get; init; }

    [CommandOption("datetime-format", IsRequired = false,
        Description =
            "The format string for the datetime in exported filenames (default = 'yyyy-MM-dd'), empty string results in no datetime being added to the filename.")]
    public string DateTimeFormat { get; init; } = "yyyy-MM-dd";

    [CommandOption("panel-data-archive", 'p', IsRequired = false,
        Description = "Panel data archive file.")]
    public FileInfo? PanelDataArchive { get; set; }

    [CommandOption("warnings-as-errors", IsRequired = false,
        Description = "True if warnings in the project should fail the operation, otherwise they will only be logged.")]
    public bool WarningsAsErrors { get; init; }

    public void ValidateInput()
    {
        // Rejects formats that would put invalid characters into a file name; for example
        // yyyy/MM/dd fails because '/' is invalid in file names on both Windows and Unix.
        if (DateTimeFormat.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            throw new CommandException("Datetime format contains illegal filename characters: " + DateTimeFormat);
    }

    public ValueTask ExecuteAsync(IConsole console)
    {
        ValidateInput();
        // Called with only the archive, so no product type is passed here, unlike in the create
        // command.
        panelService.LoadPanelData(PanelDataArchive);

        var project = projectFactory.Load(Input.FullName);
        try
        {
            // Only DuplicateSampleException is caught. It becomes a CommandException with
            // --warnings-as-errors and is logged as a warning otherwise, after which the export
            // continues.
            project.VerifyNoOverlappingPlates();
        }
        catch (DuplicateSampleException e)
        {
            if (WarningsAsErrors)
            {
                throw new CommandException(e.Message);
            }

            // Passing the message as an argument keeps any braces in it from being read as
            // template placeholders.
            logger.LogWarning("{Message}", e.Message);
        }

        // Recalculated values stay in memory because the project is not saved here, so they affect
        // only this export.
        if (project.NeedsRecalculation())
            foreach (var runUnit in project.RunUnits()) project.RecalculateRunUnit(runUnit.Id);

        // Output?.FullName is null when -o is absent, and Output then decides the directory.
        var commandOutput = new Output(Output?.FullName);
        // Without --prefix, the project name is the prefix passed to every ToFileName call.
        var prefix = Prefix ?? project.ProjectInformation.ProjectName.Value;
        // Built even when only the report or CSV files are requested. The run unit data is
        // materialized once here, while the report and CSV paths call GetAllRunUnitData again.
        var parquetFile = new ParquetFile(project.Metadata(), panelService, project.GetAllRunUnitData().ToList());

        // --all selects the report and the three parquet exports but not the two CSV files, which
        // need their own switches.
        if (AnalysisReport || All)
        {
            var report = new AnalysisReportBuilder(panelService, project.ProjectInformation.GetProjectInformationDto(),
                project.ProductType, project.ProjectInformation.NormalizationType, project.GetAllRunUnitData()).Build();
            var outputFile = Path.Join(commandOutput.Value,
                ExportFileType.AnalysisReport.ToFileName(prefix, DateTimeFormat));
            new AnalysisReportPdfGenerator(report).SavePdfFile(outputFile);
        }

        // With no file switch the NPX parquet file is the default export.
        if (Npx || All || !(AnalysisReport || NpxCsv || ExtendedNpx || ExtendedNpxCsv || CliDataExport))
        {
            var outputFile = Path.Join(commandOutput.Value,
                ExportFileType.Npx.ToFileName(prefix, DateTimeFormat));
            // This is the only file written when no file switch is given.
            parquetFile.WriteParquet(outputFile, ExportProfile.NPXFile);
        }

        if (NpxCsv)
        {
            try
            {
                // Only InvalidOperationException is caught. It is logged with its stack trace and
                // rethrown as a CommandException, so later exports are not written while earlier
                // files stay on disk.
                var outputFile = Path.Join(commandOutput.Value, ExportFileType.NpxCsv.ToFileName(prefix, DateTimeFormat));
                var file = new CsvFile(project.GetAllRunUnitData(), project.ProjectInformation.NormalizationType,
                    panelService,
                    ExportFileType.NpxCsv);
                file.Write(outputFile);
            }
            catch (InvalidOperationException e)
            {
                logger.LogError(e, "Error occurred while writing NPX csv file");
                throw new CommandException(e.Message);
            }
        }
        
        if (ExtendedNpx || All)
        {
            var outputFile = Path.Join(commandOutput.Value,
                ExportFileType.ExtendedNpx.ToFileName(prefix, DateTimeFormat));
            parquetFile.WriteParquet(outputFile, ExportProfile.ExtendedNPXFile);
        }

        if (ExtendedNpxCsv)
        {
            try
            {
                // Same handling as the NPX csv export, with the Extended NPX csv file type.
                var outputFile = Path.Join(commandOutput.Value, ExportFileType.ExtendedNpxCsv.ToFileName(prefix, DateTimeFormat));
                var file = new CsvFile(project.GetAllRunUnitData(), project.ProjectInformation.NormalizationType,
                    panelService,
                    ExportFileType.ExtendedNpxCsv);
                file.Write(outputFile);
            }
            catch (InvalidOperationException e)
            {
                logger.LogError(e, "Error occurred while writing Extended NPX csv file");
                throw new CommandException(e.Message);
            }            
        }

        // Written last, from the shared parquet data with the CliDataExportFile profile, and
        // included by --all.
        if (CliDataExport || All)
        {
            var outputFile = Path.Join(commandOutput.Value,
                ExportFileType.CliDataExport.ToFileName(prefix, DateTimeFormat));
            parquetFile.WriteParquet(outputFile, ExportProfile.CliDataExportFile);
        }

        // Every export above is written synchronously, so a completed ValueTask is returned.
        return default;
    }
}
