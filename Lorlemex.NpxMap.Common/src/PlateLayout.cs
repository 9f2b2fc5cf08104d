/*
 * Models a 96-well plate layout and checks it: Validate throws on structural errors and returns a
 * status when controls are too few, while the two cross-layout checks compare metadata with
 * another layout and throw on clashes. A layout with PlateMetaData counts as a Lorlemex layout,
 * which changes DisplayName and enables the cross-layout checks. Write serialises the wells as
 * semicolon-separated CSV through WellRecordMap, with sample types in screaming snake case.
 */
using System.Collections.Immutable;
using System.Globalization;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;

namespace Lorlemex.NpxMap.Common;

public partial class PlateLayout
{
    /// <summary>
    /// Copied to an immutable list in the constructor, so later changes to the caller's collection
    /// do not affect the layout.
    /// </summary>
    private readonly ImmutableList<Well> _wells;

    public PlateLayout(PlateId plateId, IEnumerable<Well> wells, PlateMetaData? plateMetaData = null)
    {
        PlateId = plateId;
        _wells = wells.ToImmutableList();
        PlateMetaData = plateMetaData;
    }

    public PlateId PlateId { get; init; }

    public PlateMetaData? PlateMetaData { get; init; }

    public IReadOnlyList<Well> Wells => _wells;

    /// <summary>
    /// Wells marked NotUsed are left out of QC and out of the duplicate sample id check in
    /// Validate.
    /// </summary>
    public IEnumerable<Well> WellsForQc => Wells.Where(x => x.SampleType != SampleType.NotUsed);

    public IEnumerable<SampleId> SampleIds => Wells.Where(x => x.SampleType == SampleType.Sample).Select(x => x.SampleId);

    public bool IsLorlemexPlateLayout => PlateMetaData != null;
    public SamplePlate? SamplePlate => PlateMetaData?.SamplePlate;

    public SampleSourcePlate? SampleSourcePlate => PlateMetaData?.SampleSourcePlate;

    public string DisplayName
    {
        get
        {
            if (IsLorlemexPlateLayout)
            {
                // e.g. source plate S1 and sample plate P2 give "S1 - P2", using each type's
                // ToString.
                return $"{SampleSourcePlate} - {SamplePlate}";
            }
            return PlateId.ToString();
        }
    }
    public PlateLayoutStatus Validate()
    {
        // The count check runs first, so the duplicate-index check below can treat fewer than 96
        // distinct indices as a duplicate.
        if (Wells.Count != 96)
        {
            throw new PlateLayoutException(
                $"PlateLayout {PlateId} must consist of {96} wells/rows, found {Wells.Count}");
        }

        // Compares distinct sample ids with the number of QC wells; e.g. 90 used wells with 89
        // distinct ids throws.
        if (WellsForQc.Select(well => well.SampleId).Distinct().Count() < WellsForQc.Count())
        {
            throw new PlateLayoutException($"PlateLayout {PlateId} must not contain duplicate sample ids");
        }

        if (Wells.Select(well => well.WellIndex).Distinct().Count() < 96)
        {
            throw new PlateLayoutException($"PlateLayout {PlateId} must not contain duplicate well indices");
        }

        // Controls are a soft failure: with no negative control or fewer than two plate controls
        // the result is TooFewControls instead of an exception.
        if (Wells.All(well => well.SampleType != SampleType.NegativeControl) ||
            Wells.Count(well => well.SampleType == SampleType.PlateControl) < 2)
        {
            return PlateLayoutStatus.TooFewControls;
        }


        return PlateLayoutStatus.None;
    }

    /// <summary>
    /// Only checked when both layouts carry metadata; the same sample plate may not be run twice on
    /// the same flowcell side.
    /// </summary>
    public void ValidateSamplePlate(PlateLayout other)
    {
        if (!IsLorlemexPlateLayout || !other.IsLorlemexPlateLayout)
        {
            return;
        }

        // A clash needs all three to match: sample plate, run identifier and flowcell side; the
        // null-forgiving operators rely on the metadata check above.
        if (SamplePlate == other.SamplePlate &&
            PlateMetaData!.RunIdentifier == other.PlateMetaData!.RunIdentifier &&
            PlateMetaData.FlowcellSide == other.PlateMetaData.FlowcellSide)
        {
            throw new PlateLayoutImportException(
                $"Sample plate {SamplePlate} already exists on another plate layout for flowcell {PlateMetaData.RunIdentifier}");
        }
    }

    public void ValidateSampleSourcePlate3072(PlateLayout other)
    {
        if (!IsLorlemexPlateLayout || !other.IsLorlemexPlateLayout)
        {
            return;
        }

        // Unlike ValidateSamplePlate, the source plate alone decides, whatever the run or flowcell
        // side.
        if (SampleSourcePlate == other.SampleSourcePlate)
        {
            throw new PlateLayoutImportException(
                $"Sample source plate {this.SampleSourcePlate} already exists on another plate layout");
        }
    }

    public void Write(DirectoryInfo path)
    {
        // Writes PlateId plus .csv inside the given directory, replacing any existing file of that
        // name.
        using var writer = new StreamWriter(System.IO.Path.Combine(path.FullName, $"{PlateId}.csv"));
        Write(writer);
    }

    public void Write(StreamWriter writer)
    {
        var conf = new CsvConfiguration(System.Globalization.CultureInfo.InvariantCulture)
        {
            Delimiter = ";",
        };
        using var csv = new CsvWriter(writer, conf);
        csv.Context.RegisterClassMap<WellRecordMap>();
        // Only well index, sample id and sample type are filled here; the template writer also
        // fills project name and sample matrix.
        csv.WriteRecords(Wells.Select((well) => new WellRecord
        {
            WellIndex = well.WellIndex.WellId,
            SampleId = well.SampleId.Value,
            SampleType = well.SampleType.ToScreamingSnakeCase()
        }));
    }
}
