/*
 * Holds one generated plate layout: its product type, index plate and wells, a random plate id,
 * and the given file path in full, name and name-without-extension forms.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Exports;

namespace Lorlemex.NpxMap.Cli;

public class GenPlateLayout
{
    public GenPlateLayout(IndexPlateName indexPlate, List<Well> wells, string filePath, ProductType productType)
    {
        ProductType = productType;
        // A fresh Random draws a value from 0 to 999999, padded to six digits, so a draw of 42
        // gives "Plate_SS000042".
        PlateId = new PlateId($"Plate_SS{new Random().Next(0, 1000000):D6}");
        IndexPlate = indexPlate;
        Wells = wells;
        FileName = Path.GetFileName(filePath);
        FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
        FilePath = filePath;
    }

    public ProductType ProductType { get; }
    public PlateId PlateId { get; }
    public IndexPlateName IndexPlate { get; }
    public List<Well> Wells { get; }
    public string FileName { get; }
    public string FileNameWithoutExtension { get; }
    public string FilePath { get; private set; }
}
