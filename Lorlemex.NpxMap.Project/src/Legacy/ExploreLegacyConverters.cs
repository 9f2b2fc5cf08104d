/*
 * Converts deserialized legacy project models into current NpxMap types: plate layout templates
 * become plate layouts, panel plate infos become run units, and legacy comments and events become
 * project comments and events. Plate wells and run unit samples are built the same way, through
 * the private sample type mapping. Each run unit joins its panel Guid to the run metadata that
 * lists it. Dictionary conversions run eagerly, while comment and event conversions are lazy
 * Select projections.
 */
using Lorlemex.NpxMap.Common;
using Comment = Lorlemex.NpxMap.Common.Comment;
using IndexListVersion = Lorlemex.NpxMap.Common.IndexListVersion;
using IndexPlate = Lorlemex.NpxMap.Common.IndexPlate;
using Panel = Lorlemex.NpxMap.Common.Panel;
using PanelMetadata = Lorlemex.NpxMap.Project.Legacy.Model.PanelMetadata;
using PlateId = Lorlemex.NpxMap.Common.PlateId;
using PlateLayout = Lorlemex.NpxMap.Common.PlateLayout;
using PreProcessingSoftware = Lorlemex.NpxMap.Common.PreProcessingSoftware;
using RunMetadata = Lorlemex.NpxMap.Project.Legacy.Model.RunMetadata;
using RunUnit = Lorlemex.NpxMap.QC.RunUnit;
using RunUnitId = Lorlemex.NpxMap.Common.RunUnitId;
using RunUnitMetadata = Lorlemex.NpxMap.Common.RunUnitMetadata;
using RunUnitVersion = Lorlemex.NpxMap.QC.RunUnitVersion;
using SampleId = Lorlemex.NpxMap.Common.SampleId;
using SampleType = Lorlemex.NpxMap.Common.SampleType;
using User = Lorlemex.NpxMap.Project.User;
using Well = Lorlemex.NpxMap.Common.Well;
using WellIndex = Lorlemex.NpxMap.Common.WellIndex;

namespace Lorlemex.NpxMap.Project.Legacy;

public static class ExploreLegacyConverters
{
    /// <summary>
    /// The Guid keys are dropped. One plate name feeds both the dictionary key and the layout's
    /// PlateId, and wells keep their template order. A well whose sample type fails to map throws
    /// while the dictionary is built, so no partial result is returned.
    /// </summary>
    internal static Dictionary<PlateId, PlateLayout> Into(
        this Dictionary<Guid, Model.PlateLayoutTemplate> plateLayouts)
    {
        // Keys come from PlateName, not the Guid, so two templates with the same plate name make
        // ToDictionary throw a duplicate key exception.
        Dictionary<PlateId, PlateLayout> converted = plateLayouts.ToDictionary(x => new PlateId(x.Value.PlateName),
            x => new PlateLayout(new PlateId(x.Value.PlateName), x.Value.Wells.Select(y => new Well
                {
                    WellIndex = new WellIndex(y.WellId),
                    SampleId = new SampleId(y.SampleName),
                    SampleType = Into(y.SampleType)
                })
                .ToList()));
        return converted;
    }

    /// <summary>
    /// Maps the legacy names "Control" and "ManuallyNotUsed", and any other name must match a
    /// SampleType member exactly, or Enum.Parse throws.
    /// </summary>
    private static SampleType Into(this string sampleType)
    {
        // The switch compares case-sensitively, so "control" falls through to Enum.Parse, which is
        // also case-sensitive here and throws unless a member has that exact spelling. A numeric
        // string such as "2" parses to that underlying value.
        return sampleType switch
        {
            "Control" => SampleType.SampleControl,
            "ManuallyNotUsed" => SampleType.NotUsed,
            _ => Enum.Parse<SampleType>(sampleType)
        };
    }

    /// <summary>
    /// The dictionary key comes from the Guid key of panels, but the RunUnit Id and Metadata.Id
    /// come from PanelId inside the value. These match only when the legacy data stores the same
    /// Guid in both places. RunId is the matched metadata Id, which equals the key, as a string.
    /// </summary>
    internal static Dictionary<RunUnitId, RunUnit> Into(this Dictionary<Guid, Model.PanelPlateInfo> panels,
        List<RunMetadata> runMetadatas, PanelService panelService)
    {
        // Each panel must appear in exactly one run's metadata, and only once in that run, because
        // Single throws on zero or several matches.
        return panels.ToDictionary(x => new RunUnitId(x.Key), x =>
        {
            // Single tests every run for every panel, so 8 panels over 4 runs make 32 Exists
            // calls.
            RunMetadata runMetadata = runMetadatas.Single(runMetadata =>
                runMetadata.Panels.Exists(panel => panel.Id == x.Key));
            PanelMetadata panelMetadata = runMetadata.Panels.Single(panelMetadata => panelMetadata.Id == x.Key);
            // A blank or missing legacy index plate becomes IndexPlateName.None instead of being
            // parsed.
            var indexPlateName = string.IsNullOrWhiteSpace(panelMetadata.IndexPlate)
                ? IndexPlateName.None
                : panelMetadata.IndexPlate.ParseIndexPlateName();
            var indexListVersion = new IndexListVersion(panelMetadata.SampleIndexVersion);
            var indexPlate = new IndexPlate(indexPlateName, indexListVersion);
            // The version combines the current normalization and QC specification with the panel
            // service's version, not a value from the legacy file. Enum.Parse on PanelType throws
            // for a name that is not a Panel member. The data format and method have no legacy
            // source, so they get "Unknown" and the default value.
            return new RunUnit
            {
                Version = new RunUnitVersion(LorlemexVersion.NormalizationAndQcSpecification, panelService.Version),
                Id = new RunUnitId(x.Value.PanelId),
                DarId = new DarId(x.Value.LotNr),
                Panel = Enum.Parse<Panel>(x.Value.PanelType),
                PlateId = new PlateId(x.Value.PlateName),
                Included = x.Value.Included,
                Metadata = new RunUnitMetadata
                {
                    Id = new RunUnitId(x.Value.PanelId),
                    RunIdentifier = runMetadata.FlowcellId,
                    ExperimentName = string.IsNullOrWhiteSpace(runMetadata.ExperimentName)
                        ? null
                        : runMetadata.ExperimentName,
                    InstrumentType = InstrumentTypeExtensions.Parse(runMetadata.InstrumentType),
                    PreProcessingRunTimestamp = runMetadata.PreProcessingRunTimestamp,
                    CountsFileName = panelMetadata.CountsFileName,
                    LibraryNumber = panelMetadata.LibraryNumber,
                    IndexPlate = indexPlate,
                    EstimatedPanel = new EstimatedPanel(panelMetadata.EstimatedPanelType),
                    RunId = panelMetadata.Id.ToString(),
                    InstrumentId = runMetadata.InstrumentId,
                    PreProcessingSoftware = new PreProcessingSoftware(runMetadata.PreProcessingVersion),
                    MatchedCounts = panelMetadata.MatchedCounts,
                    Reads = panelMetadata.Reads,
                    PreProcessingDataFormat = "Unknown",
                    PreProcessingMethod = default,
                    IlluminaMetadata = new IlluminaMetadata
                    {
                        FlowcellType = runMetadata.FlowcellType,
                        FlowcellSide = runMetadata.FlowcellSide,
                        SequencingRecipeName = runMetadata.SequencingRecipeName,
                        ReadsPassedFilter = panelMetadata.ReadsPf
                    }
                },
                Samples = x.Value.Samples.Select(y => new Well
                    {
                        WellIndex = new WellIndex(y.WellId),
                        SampleId = new SampleId(y.SampleName),
                        SampleType = Into(y.SampleType)
                    })
                    .ToList()
            };
        });
    }

    /// <summary>
    /// Nothing is converted until the result is enumerated, and each enumeration builds new
    /// ProjectComment objects.
    /// </summary>
    internal static IEnumerable<ProjectComment> Into(this IEnumerable<Model.ProjectComment> comments)
    {
        // A legacy comment with a null User throws NullReferenceException during enumeration, not
        // when Into is called.
        return comments.Select(x => new ProjectComment(x.Timestamp, new User(x.User.Id, x.User.Name),
            new Comment(x.Comment)));
    }

    /// <summary>
    /// This conversion is also deferred and runs again on each enumeration.
    /// </summary>
    internal static IEnumerable<ProjectEvent> Into(this IEnumerable<Model.ProjectEvent> events)
    {
        // Legacy events have no values for the two middle arguments, so null is passed for both.
        return events.Select(x =>
            new ProjectEvent(x.Timestamp, new User(x.User.Id, x.User.Name), null, null,
                x.Reason));
    }
}
