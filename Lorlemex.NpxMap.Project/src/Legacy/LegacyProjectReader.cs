using System.Text.Json;
using System.Text.Json.Serialization;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Project.Legacy.Model;

namespace Lorlemex.NpxMap.Project.Legacy;

/// <summary>
/// Reads a legacy project folder (project.explore, a JSON document, and checksum.txt, the SHA-256
/// of that file) and migrates it into a project that can be saved in the current format.
/// </summary>
internal static class LegacyProjectReader
{
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web)
    {
        Converters = { new JsonStringEnumConverter() }
    };

    /// <summary>
    /// Checks the stored checksum against the legacy project file before it is parsed.
    /// </summary>
    internal static ProjectData ReadProject(string filePath)
    {
        string hash = File.ReadAllText(filePath.HashFile());
        string hashFromProjectFile = new FileInfo(filePath.LegacyProjectFile()).ComputeSha256Hash();
        new ChecksumSignature(hash, hashFromProjectFile).EnsureValid();

        try
        {
            using var infile = File.OpenRead(filePath.LegacyProjectFile());
            return JsonSerializer.Deserialize<ProjectData>(infile, JsonOptions)
                ?? throw new ProjectException($"Legacy project file {filePath.LegacyProjectFile()} is empty");
        }
        catch (JsonException ex)
        {
            throw new ProjectException($"Failed to read legacy project with path {filePath}", ex);
        }
    }

    /// <summary>
    /// Builds an Explore 3072 project without a file path from the legacy data; the migration is
    /// recorded as an event after the legacy ones, so a finalized project can be saved too.
    /// </summary>
    internal static IExploreProject Migrate(ProjectData projectData, string filePath, PanelService panelService,
        ILogger logger)
    {
        projectData.Migrate();

        var productType = ProductType.Explore3072;
        var history = new History(productType, panelService, projectData.Events.Into()
            .Append(((IProjectOperation)new MigrateProjectOperation()).Event(SoftwareInformation.Current,
                panelService.Version)).ToList());
        var projectInformation = new ProjectInformationBuilder(history)
            .WithProjectName(projectData.ProjectName)
            .WithSampleMatrix(projectData.SampleMatrix)
            .WithCustomerName(projectData.AnalysisReport.CustomerName)
            .WithCustomerEmail(projectData.AnalysisReport.CustomerEmail)
            .WithBusinessDevelopmentManagerName(projectData.AnalysisReport.BusinessDevelopmentManagerName)
            .WithBusinessDevelopmentManagerEmail(projectData.AnalysisReport.BusinessDevelopmentManagerEmail)
            .WithAnalysisLabName(projectData.AnalysisReport.AnalysisLabName)
            .WithAnalysisLabEmail(projectData.AnalysisReport.AnalysisLabEmail)
            .WithReportComment(projectData.AnalysisReport.ReportComment)
            .WithProjectComments(projectData.Comments.Into())
            .Build();

        // Each run unit's counts file lies beside project.explore; its data is calculated from the
        // counts the way add-run does, keeping the legacy run unit id and Included flag.
        var plateLayouts = projectData.PlateLayouts.Into();
        var runUnitResults = projectData.Panels.Into(projectData.RunMetadata, panelService).Values.Select(x =>
        {
            var counts = Parsers.ParseCounts(Path.Join(filePath, x.Metadata!.CountsFileName));
            return new RunUnitResult
            {
                RunUnitData = RunUnitData.Create(panelService.Lot(x.DarId), plateLayouts[x.PlateId], counts,
                    x.Metadata, x.Included),
                Counts = counts
            };
        }).ToList();
        var runUnits = runUnitResults.ToDictionary(x => x.RunUnitData.Info.Id, x => x.RunUnitData.Info);
        var runData = new RunData
        {
            SelectedDarIds = runUnits.Values.GroupBy(x => x.Panel).ToDictionary(x => x.Key, x => x.First().DarId),
            PlateLayouts = plateLayouts,
            RunUnits = runUnits,
            RunUnitChecksums = new Dictionary<RunUnitId, string>(),
            CountsFileChecksums = new Dictionary<RunUnitId, string>(),
            RunLogAnnotations = runUnits.Values.ToDictionary(x => x.Id, x => new RunLogAnnotation
            {
                IncludeReason = x.Included ? IncludeReason.IncludedByDefault : IncludeReason.ApplicationBased
            })
        };

        logger.LogInformation("Migrated legacy project at {File}", filePath);
        return new ExploreProject(productType, panelService, logger, runData, projectInformation, history,
            projectData.ProjectState, runUnitResults);
    }
}
