/*
 * Builds synthetic 96-well plate layouts for a product type and converts them to PlateLayout.
 * GenerateMany picks an index plate for each plate by cycling through the product's list, then
 * calls Generate. Generate fills wells A1 to H12 row by row and classifies each well by fixed
 * control positions.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

public static class GenPlateLayoutExtensions
{
    public static PlateLayout ToPlateLayout(this GenPlateLayout value) => new(value.PlateId, value.Wells);

    /// <summary>
    /// As a yield iterator, nothing runs until enumeration, so an unsupported product type throws
    /// only when the sequence is first read. An amount of zero yields nothing.
    /// </summary>
    public static IEnumerable<GenPlateLayout> GenerateMany(ProductType productType, int amount)
    {
        // Plates cycle through the product's index plates, so Explore 3072 with amount 6 uses IndexPlate1, 2,
        // 3, 4, 1, 2.
        List<IndexPlateName> indexPlates = productType switch
        {
            ProductType.Explore3072 => [IndexPlateName.IndexPlate1, IndexPlateName.IndexPlate2, IndexPlateName.IndexPlate3, IndexPlateName.IndexPlate4],
            ProductType.ExploreHT => [IndexPlateName.IndexPlateA, IndexPlateName.IndexPlateB],
            ProductType.Reveal => [IndexPlateName.IndexPlateA],
            _ => throw new ArgumentException($"Could not convert product type {productType} to a list of index plates"),
        };
        foreach (var i in Enumerable.Range(0, amount))
        {
            var indexPlateName = indexPlates[i % indexPlates.Count];
            // Plate numbers here start at 0, while a direct call to Generate defaults to 1.
            yield return Generate(indexPlateName, productType, plateNumber: i);
        }
    }

    public static GenPlateLayout Generate(
        IndexPlateName indexPlate,
        ProductType productType,
        int plateNumber = 1
    )
    {
        List<string> rows = ["A", "B", "C", "D", "E", "F", "G", "H"];
        var wells = new List<Well>();

        foreach (var row in rows)
        {
            foreach (var column in Enumerable.Range(1, 12))
            {
                // Well names carry no zero padding, for example "C7". The sample ID for that well
                // on plate 2 is "C7_2_Qc1".
                var wellName = row + column;
                wells.Add(
                    new Well
                    {
                        WellIndex = new WellIndex(wellName),
                        SampleId = new SampleId(row + column + "_" + plateNumber + "_Qc1"),
                        SampleType = GetSampleType(wellName),
                    }
                );
            }
        }

        return new GenPlateLayout(indexPlate, wells, "", productType);
    }

    /// <summary>
    /// Three wells are plate controls, two are sample controls and five are negative controls. The
    /// remaining 86 of the 96 wells are samples.
    /// </summary>
    private static SampleType GetSampleType(string wellId)
    {
        List<string> plateControls = ["A1", "A12", "B12"];
        List<string> sampleControls = ["G11", "H11"];
        List<string> negativeControls = ["D12", "E12", "F12", "G12", "H12"];

        if (plateControls.Contains(wellId))
        {
            return SampleType.PlateControl;
        }
        if (sampleControls.Contains(wellId))
        {
            return SampleType.SampleControl;
        }
        return negativeControls.Contains(wellId) ? SampleType.NegativeControl : SampleType.Sample;
    }
}
