/*
 * Holds the inputs of one batch row: product type, plate and DAR ids, paths to a plate layout file
 * and a counts file, and an optional normalization name and assay-definitions file. An entry is
 * built from a BatchRecord by explicit conversion. If its paths are relative to a batch root
 * rather than the working directory, ResolveRelativePaths must run before the parse methods read
 * the files. ApplyAssayDefinitions loads panel data into the shared PanelService that later
 * processing reads from.
 */
using CliFx.Exceptions;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

public class BatchEntry
{
    public ProductType ProductType { get; set; }
    public string PlateLayoutFile { get; set; }
    public PlateId PlateId { get; set; }
    public DarId DarID { get; set; }
    public string CountsFile { get; set; }
    public string? Normalization { get; set; }
    public string? AssayDefinitionsReferenceFile { get; set; }

    public BatchEntry(ProductType productType, string plateLayoutFile, PlateId plateId, DarId darId, string countsFile)
    {
        ProductType = productType;
        PlateLayoutFile = plateLayoutFile;
        PlateId = plateId;
        DarID = darId;
        CountsFile = countsFile;
    }

    public PlateLayout GetPlateLayout(ILogger logger)
    {
        var plateLayoutResult = Parsers
            .ParsePlateLayout(PlateLayoutFile, name: PlateId);
        // Parse warnings are handed to the logger before the layout is returned.
        plateLayoutResult.LogWarning(logger);
        return plateLayoutResult.PlateLayout;
    }

    public CountsData GetCountsData() =>
        Parsers.ParseCounts(CountsFile);

    public void ApplyAssayDefinitions(PanelService panelService)
    {
        // A null, empty or whitespace-only reference file falls back to the product's built-in
        // panel data. Otherwise the lots parsed from that file for this product are loaded
        // instead.
        if (String.IsNullOrWhiteSpace(AssayDefinitionsReferenceFile))
        {
            panelService.LoadPanelData(ProductType);
        }
        else
        {
            List<Lot> lots = PanelDataParser.ParseLots(AssayDefinitionsReferenceFile, ProductType);
            panelService.LoadPanelData(lots);
        }
    }

    public NormalizationType GetNormalizationType()
    {
        // No normalization given means plate control.
        if (Normalization == null)
        {
            return NormalizationType.PlateControl;
        }
        // Matching is exact and case-sensitive, so for example "intensity" or "PlateControl"
        // throws a CommandException.
        return Normalization switch
        {
            "Intensity" => NormalizationType.Intensity,
            "Plate control" => NormalizationType.PlateControl,
            _ => throw new CommandException($"Unexpected normalization type {Normalization} in batch record")
        };
    }
    
    public void ResolveRelativePaths(string root)
    {
        // The blank check keeps an unset reference file from being joined onto the root. Absolute
        // paths are left unchanged. Path.Join only concatenates with the platform separator: root
        // "data" and "counts.csv" give "data/counts.csv" on Unix.
        if (!String.IsNullOrWhiteSpace(AssayDefinitionsReferenceFile) && AssayDefinitionsReferenceFile.IsPathRelative())
        {
            AssayDefinitionsReferenceFile = Path.Join(root, AssayDefinitionsReferenceFile);
        }
        if (CountsFile.IsPathRelative())
        {
            CountsFile = Path.Join(root, CountsFile);
        }
        if (PlateLayoutFile.IsPathRelative())
        {
            PlateLayoutFile = Path.Join(root, PlateLayoutFile);
        }
    }

    /// <summary>
    /// Enum.Parse is case-sensitive here and throws on a product type name that is not a
    /// ProductType member.
    /// </summary>
    public static explicit operator BatchEntry(BatchRecord record)
    {
        return new BatchEntry(
            Enum.Parse<ProductType>(record.ProductType),
            record.PlateLayoutFile,
            record.PlateId,
            new DarId(record.DarId),
            record.CountsFile
        )
        {
            Normalization = record.Normalization,
            AssayDefinitionsReferenceFile = record.AssayDefinitionsReferenceFile
        };
    }
}
