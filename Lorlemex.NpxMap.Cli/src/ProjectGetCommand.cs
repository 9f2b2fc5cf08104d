/*
 * Implements the "project get" CLI command, which prints selected parts of a project folder to the
 * console as JSON. The three export switches are independent; with none of them set, the command
 * returns before reading any files. Otherwise it loads panel data from the optional archive, then
 * loads the project, then writes the chosen exports in a fixed order: quality control summaries,
 * run log, analysis report. All exports are serialized with the same options, built from whether
 * the process runs interactively.
 */
using CliFx;
using CliFx.Attributes;
using CliFx.Infrastructure;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Exports;
using Lorlemex.NpxMap.Project;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Cli;

[Command(
    "project get",
    Description = "Fetches information about a project."
)]
public class ProjectGetCommand : ICommand {
    private readonly ProjectFactory _projectFactory;
    private readonly PanelService _panelService;

    public ProjectGetCommand(ProjectFactory projectFactory, PanelService panelService) {
        _projectFactory = projectFactory;
        _panelService = panelService;
    }

    [CommandOption("input", 'i', Description = "Path to project folder.", IsRequired = true)]
    public required DirectoryInfo Input { get; init; }

    [CommandOption("quality-control", Description = "Exports the quality control summary for included run units in project.", IsRequired = false)]
    public bool QualityControl { get; init; }

    [CommandOption("run-log", Description = "Exports the project run log.", IsRequired = false)]
    public bool RunLog { get; init; }

    [CommandOption("analysis-report", Description = "Exports the analysis report on json format.", IsRequired = false)]
    public bool AnalysisReport { get; init; }

    [CommandOption(
        "panel-data-archive",
        'p',
        Description = "Panel data archive file.",
        IsRequired = false
    )]
    public FileInfo? PanelDataArchive { get; set; }


    /// <summary>
    /// True only when no export switch is set; ExecuteAsync then ends before panel data or the
    /// project is loaded.
    /// </summary>
    public bool IsNoop => !QualityControl && !RunLog && !AnalysisReport;

    public ValueTask ExecuteAsync(IConsole console) {
        if (IsNoop)
            return ValueTask.CompletedTask;

        // Panel data is loaded before the project, and the analysis report builder below also
        // takes the panel service.
        _panelService.LoadPanelData(PanelDataArchive);

        var project = _projectFactory.Load(Input.FullName);

        var opts = JsonConverters.CreateOptions(Environment.UserInteractive);

        if (QualityControl) {
            // Excluded run units are skipped, and each summary item is written as its own JSON
            // line. For example, two included units with three items each give six lines.
            foreach (var ru in project.RunUnits().Where(x => x.Included)) {
                // The null-forgiving operator assumes every included run unit has run unit data.
                foreach (var qc in project.GetRunUnitData(ru.Id)!.ToQualityControlSummary()) {
                    console.Output.WriteLine(System.Text.Json.JsonSerializer.Serialize(qc, opts));
                }
            }
        }

        if (RunLog) {
            var log = project.ExportRunLog();
            console.Output.WriteLine(System.Text.Json.JsonSerializer.Serialize(log, opts));
        }

        if (AnalysisReport) {
            // Unlike the quality control export, the report is built from all run unit data, not
            // only the included units.
            var report = new AnalysisReportBuilder(
                _panelService,
                project.ProjectInformation.GetProjectInformationDto(),
                project.ProductType,
                project.ProjectInformation.NormalizationType,
                project.GetAllRunUnitData()
            ).Build();
            console.Output.WriteLine(System.Text.Json.JsonSerializer.Serialize(report, opts));
        }

        return ValueTask.CompletedTask;
    }
}
