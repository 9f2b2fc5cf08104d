/*
 * Reads a semicolon-delimited panel file into lots, one lot for each pair of reference id and
 * panel. Rows are dropped in two stages. Filter first drops raw rows by barcode category or by an
 * excluded id prefix. Then records whose category is not Included are dropped after RecordMap has
 * mapped them. Record's conversion methods build each lot's assays and control assays.
 */
using CsvHelper;
using CsvHelper.Configuration;
using System.IO;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

public static class PanelDataParser
{
    private static readonly List<string> ExcludedPatterns = [
        "HT_mini_pool_", // e.g., HT_mini_pool_1
        "reveal_iteration",
        "reveal_ver_val"
    ];
    internal static bool IsBarcode(string category) => category == "barcode";
    /// <summary>
    /// A null id is never excluded. Otherwise the id is excluded when it starts with any listed
    /// prefix.
    /// </summary>
    internal static bool IsDarIdExcluded(string? darId) => darId is not null && ExcludedPatterns.Any(darId.StartsWith);

    /// <summary>
    /// Runs on the raw row before column mapping, so it reads fields by position: field 3 is tested
    /// for the barcode category and field 13 for an excluded id.
    /// </summary>
    private static bool Filter(ShouldSkipRecordArgs row)
    {
        return IsBarcode(row.Row[3]) || IsDarIdExcluded(row.Row[13]);
    }
    public static List<Lot> ParseLots(string filename, ProductType productType)
    {
        var cc = new CsvConfiguration(System.Globalization.CultureInfo.InvariantCulture)
        {
            Delimiter = ";",
            ShouldSkipRecord = Filter
        };
        using var streamReader = new StreamReader(filename);
        using var csv = new CsvReader(streamReader, cc);
        csv.Context.RegisterClassMap<RecordMap>();
        // GetRecords is lazy, so no row is read until the ToList at the end. That ToList must run
        // before the reader and the stream are disposed when the method returns.
        var data = csv.GetRecords<Record>();
        var records = data.Where(x => IsAnalyzedCategory(x.Category))
            .GroupBy(x => x.DarId)
            .Select(lotGroup => lotGroup.GroupBy(y => y.Panel).Select(panelGroup => new Lot
            {
                ProductType = productType,
                Panel = panelGroup.First().Panel,
                DarId = panelGroup.First().DarId,
                CorrelationAssays = panelGroup.Where(x => x.IsCorrelationAssay()).Select(x => x.GeneName).ToHashSet(),
                BimodalAssays = panelGroup.Where(x => x.BimodalDistribution && x.Included).Select(x => x.GeneName).ToHashSet(),
                CVAssays = panelGroup.Where(x => x.InCV).Select(x => x.GeneName).ToHashSet(),
                Assays = panelGroup.Where(x => x.Type == AssayType.Assay).Select(record => record.ToAssay(productType)).OrderBy(x => x.AssayName).ToList(),
                AmplificationControls = panelGroup.Where(x => x.Type == AssayType.AmplificationControl).Select(record => record.ToControlAssay(productType))
                    .OrderBy(x => x.AssayName).ToList(),
                ExtensionControls = panelGroup.Where(x => x.Type == AssayType.ExtensionControl).Select(record => record.ToControlAssay(productType))
                    .OrderBy(x => x.AssayName).ToList(),
                IncubationControls = panelGroup.Where(x => x.Type == AssayType.IncubationControl).Select(record => record.ToControlAssay(productType))
                    .OrderBy(x => x.AssayName).ToList(),
                Version = new Version(1, 0, 0),
            })).SelectMany(x => x);
        // If a control row lacks either limit, the exception is thrown here during materialisation
        // and no lots are returned.
        return records.ToList();
    }

    /// <summary>
    /// Categories other than Included, including any that may be added later,
    /// are left out of the analysis.
    /// </summary>
    internal static bool IsAnalyzedCategory(AssayCategory category) => category switch
    {
        AssayCategory.Included => true,
        AssayCategory.NotInProduct => false,
        AssayCategory.Excluded => false,
        _ => false,
    };
}
