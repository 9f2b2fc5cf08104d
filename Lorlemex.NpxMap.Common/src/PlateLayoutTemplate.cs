/*
 * Generates a 96-well default layout for a template type, lets callers change the sample type of
 * single wells, and either builds a PlateLayout from it or writes it as a semicolon-separated CSV
 * template. Sample ids run on from a start index taken from an index plate or given by the caller,
 * and each template type maps fixed well positions to control types. SetSampleType changes the
 * list in place and returns the same instance, so calls can be chained before Build.
 */
using System.Globalization;
using CsvHelper;
using CsvHelper.Configuration;

namespace Lorlemex.NpxMap.Common;

public class PlateLayoutTemplate
{
    public const string FileExtension = ".csv";
    public PlateLayoutTemplateType Type { get; init; }
    /// <summary>
    /// Replaced in place by SetSampleType; a well's position in the list is its WellIndex minus
    /// one.
    /// </summary>
    public List<Well> Wells { get; init; }

    /// <summary>
    /// Chains to the index-plate constructor using the template type's default index plate.
    /// </summary>
    public PlateLayoutTemplate(PlateLayoutTemplateType templateType) : this(templateType, templateType.GetDefaultIndexPlate())
    {
    }

    public PlateLayoutTemplate(PlateLayoutTemplateType templateType, IndexPlateName IndexPlate)
    {
        Type = templateType;
        Wells = BuildWells(templateType, IndexPlate.StartSampleIndex()).ToList();
    }

    /// <summary>
    /// The suffix is appended to every sample id, e.g. start 97 and suffix "_B" make well 1
    /// "Sample_97_B".
    /// </summary>
    public PlateLayoutTemplate(PlateLayoutTemplateType templateType, int startIndex, string? sampleIdSuffix = "")
    {
        Type = templateType;
        Wells = BuildWells(templateType, startIndex, sampleIdSuffix).ToList();
    }

    public PlateLayoutTemplate SetSampleType(WellIndex wellIndex, SampleType sampleType)
    {
        // Only the upper bound is checked: with 96 wells, 97 throws ArgumentException, while
        // values below 1 fail in the list indexer with ArgumentOutOfRangeException.
        if (wellIndex.Value > Wells.Count)
        {
            throw new ArgumentException($"WellIndex {wellIndex.Value} is out of range");
        }

        var currentWell = Wells[wellIndex.Value - 1];
        // The replacement well keeps the sample id, but fields not set here, such as project name
        // and sample matrix, are left at their defaults.
        Wells[wellIndex.Value - 1] = new Well
            {WellIndex = wellIndex, SampleId = currentWell.SampleId, SampleType = sampleType};
        return this;
    }

    public PlateLayout Build(PlateId plateId, PlateMetaData? plateMetaData = null)
    {
        // The layout copies the wells into its own immutable list, so later SetSampleType calls do
        // not change an already built layout.
        return new PlateLayout(plateId, Wells, plateMetaData);
    }

    public string GetDefaultFileName()
    {
        return this.Type.GetDefaultFileName();
    }

    public void WriteTemplate(string path)
    {
        using var writer = new StreamWriter(path);
        WriteTemplate(writer);
    }

    public void WriteTemplate(StreamWriter writer)
    {
        try
        {
            var conf = new CsvConfiguration(System.Globalization.CultureInfo.InvariantCulture)
            {
                Delimiter = ";",
            };
            using var csv = new CsvWriter(writer, conf);
            csv.Context.RegisterClassMap<WellRecordMap>();
            csv.WriteRecords(Wells.Select((well) => new WellRecord
            {
                WellIndex = well.WellIndex.WellId,
                SampleId = well.SampleId.Value,
                SampleType = well.SampleType.ToScreamingSnakeCase(),
                ProjectName = well.ProjectName?.Value ?? "",
                SampleMatrix = well.SampleMatrix?.Value ?? ""
            }));
        }
        catch (Exception e)
        {
            // Any failure during CSV writing is rethrown as PlateLayoutException carrying the
            // original message.
            throw new PlateLayoutException($"Unable to write Plate layout Template: {e.Message}");
        }
    }

    private static IEnumerable<Well> BuildWells(PlateLayoutTemplateType templateType, int startIndex, string? sampleIdSuffix = "")
    {
        var sampleTypeResolver = GetSampleTypeResolver(templateType);
        // Wells are numbered 1 to 96 and well i gets Sample_(startIndex + i - 1), control wells
        // included: start 1 gives Sample_1 to Sample_96.
        return Enumerable.Range(1, 96).Select((i) => new Well
        {
            WellIndex = new WellIndex(i),
            SampleId = new SampleId($"Sample_{startIndex + i - 1}{sampleIdSuffix}"),
            SampleType = sampleTypeResolver.Invoke(i),
        });
    }

    /// <summary>
    /// An unknown template type throws InvalidOperationException while wells are built, that is,
    /// during construction.
    /// </summary>
    private static Func<int, SampleType> GetSampleTypeResolver(PlateLayoutTemplateType templateType)
    {
        return templateType switch
        {
            PlateLayoutTemplateType.Explore3072 => GetSampleTypesExplore3072,
            PlateLayoutTemplateType.ExploreHTIndexPlateA => GetSampleTypesExploreHTIndexPlateA,
            PlateLayoutTemplateType.ExploreHTIndexPlateB => GetSampleTypesExploreHTIndexPlateB,
            PlateLayoutTemplateType.Reveal => GetSampleTypesReveal,
            _ => throw new InvalidOperationException($"Unknown {nameof(PlateLayoutTemplateType)} {templateType}")
        };
    }

    /// <summary>
    /// Controls sit only at wells that are multiples of 12: two sample controls, three negative
    /// controls and three plate controls, which meets Validate's minimum of one negative and two
    /// plate controls.
    /// </summary>
    private static SampleType GetSampleTypesExplore3072(int wellIndex)
    {
        return wellIndex switch
        {
            12 => SampleType.SampleControl,
            24 => SampleType.SampleControl,
            36 => SampleType.NegativeControl,
            48 => SampleType.NegativeControl,
            60 => SampleType.NegativeControl,
            72 => SampleType.PlateControl,
            84 => SampleType.PlateControl,
            _ => wellIndex == 96 ? SampleType.PlateControl : SampleType.Sample
        };
    }

    /// <summary>
    /// Sample control at 12, plate controls at 24 to 72, then sample and negative control pairs at
    /// 83/84 and 95/96: two negatives and five plate controls.
    /// </summary>
    private static SampleType GetSampleTypesExploreHTIndexPlateA(int wellIndex)
    {
        return wellIndex switch
        {
            12 => SampleType.SampleControl,
            24 => SampleType.PlateControl,
            36 => SampleType.PlateControl,
            48 => SampleType.PlateControl,
            60 => SampleType.PlateControl,
            72 => SampleType.PlateControl,
            83 => SampleType.SampleControl,
            84 => SampleType.NegativeControl,
            95 => SampleType.SampleControl,
            96 => SampleType.NegativeControl,
            _ => SampleType.Sample
        };
    }

    /// <summary>
    /// Negative controls at 12 and 24, plate controls at 36 to 72 and 84, sample controls at 83, 95
    /// and 96: two negatives and five plate controls.
    /// </summary>
    private static SampleType GetSampleTypesExploreHTIndexPlateB(int wellIndex)
    {
        return wellIndex switch
        {
            12 => SampleType.NegativeControl,
            24 => SampleType.NegativeControl,
            36 => SampleType.PlateControl,
            48 => SampleType.PlateControl,
            60 => SampleType.PlateControl,
            72 => SampleType.PlateControl,
            83 => SampleType.SampleControl,
            84 => SampleType.PlateControl,
            95 => SampleType.SampleControl,
            96 => SampleType.SampleControl,
            _ => SampleType.Sample
        };
    }

    /// <summary>
    /// Sample controls at 12 to 36, plate controls at 48 to 72, 84 and 96, negative controls at 83
    /// and 95.
    /// </summary>
    private static SampleType GetSampleTypesReveal(int wellIndex)
    {
        return wellIndex switch
        {
            12 => SampleType.SampleControl,
            24 => SampleType.SampleControl,
            36 => SampleType.SampleControl,
            48 => SampleType.PlateControl,
            60 => SampleType.PlateControl,
            72 => SampleType.PlateControl,
            83 => SampleType.NegativeControl,
            84 => SampleType.PlateControl,
            95 => SampleType.NegativeControl,
            96 => SampleType.PlateControl,
            _ => SampleType.Sample
        };
    }
}
