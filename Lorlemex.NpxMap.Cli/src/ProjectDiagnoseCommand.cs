/*
 * Loads a project and builds a report with one entry for each run unit whose signature is a
 * ChecksumSignatureResult, recording whether its stored and actual checksums match. With --verbose
 * the report is printed as JSON and the command succeeds even if panels are corrupt. Without it
 * nothing is printed, and any invalid entry fails the command.
 */
namespace Lorlemex.NpxMap.Cli;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;

[Command("project diagnose", Description = "Opens a project throwing exceptions for checksum mismatch errors.")]
[ReadmeDescription("This verb is used to check whether there were any checksum mismatches while loading a project.")]
[ReadmeExample("npx-map-cli project diagnose -i path/to/projectfolder")]
public class ProjectDiagnoseCommand(ProjectFactory projectFactory, PanelService panelService) : ICommand
{
    [CommandOption("input", 'i', IsRequired = true,
        Description = "Path to project folder.")]
    public required DirectoryInfo Input { get; init; }

    [CommandOption("verbose", 'v', IsRequired = false,
        Description = "Verbose output")]
    public bool Verbose { get; init; }

    [CommandOption("panel-data-archive", 'p', IsRequired = false,
        Description = "Panel data archive file.")]
    public FileInfo? PanelDataArchive { get; set; }

    public ValueTask ExecuteAsync(IConsole console)
    {
        panelService.LoadPanelData(PanelDataArchive);
        var project = projectFactory.Load(Input.FullName);
        var diagnosticReport = new DiagnosticReport
        {
            Path = Input.FullName,
            ProjectName = project.ProjectInformation.ProjectName.Value,
            ProductType = project.ProductType,
            Panels = project.RunUnits().Select(runUnit => project.RunUnitSignature(runUnit.Id))
                .OfType<ChecksumSignatureResult>()
                .Select(signature => new DiagnosticPanelReport
                {
                    Valid = signature.IsValid(),
                    Stored = signature.Stored,
                    Actual = signature.Actual
                })
                .ToList()
        };
        if (Verbose)
        {
            // The first CreateOptions parameter is named indented, so the JSON is indented only
            // when Environment.UserInteractive is true.
            var options = JsonConverters.CreateOptions(Environment.UserInteractive);
            console.Output.WriteLine(JsonSerializer.Serialize(diagnosticReport, options));
        }
        else if (!diagnosticReport.Valid)
        {
            throw new CommandException("Corrupt panels in project, use \"--verbose\" to see them");
        }

        return default;
    }
}

public class DiagnosticReport
{
    public required string Path { get; set; }
    public required string ProjectName { get; set; }
    public required ProductType ProductType { get; set; }
    /// <summary>
    /// All returns true on an empty list, so a project with no checksum results counts as valid.
    /// </summary>
    public bool Valid => Panels.All(x => x.Valid);
    public required List<DiagnosticPanelReport> Panels { get; set; }
}

public class DiagnosticPanelReport
{
    /// <summary>
    /// Taken from the signature's IsValid, with Stored and Actual kept beside it so a mismatch can
    /// be inspected.
    /// </summary>
    public required bool Valid { get; set; }
    public required string Stored { get; set; }
    public required string Actual { get; set; }
}
