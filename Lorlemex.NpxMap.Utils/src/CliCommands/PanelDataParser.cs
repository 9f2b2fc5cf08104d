/*
 * Turns a semicolon-separated panel data file into a list of Lot objects. CsvHelper first drops
 * rows whose fourth field is "barcode" or whose fourteenth field starts with an excluded DAR ID
 * prefix. It then maps the remaining rows through RecordMap into Record objects and keeps those
 * whose category is Included. The records are grouped by DAR ID and then by panel, and each group
 * becomes one Lot holding gene-name sets plus four name-sorted assay lists split by assay type.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using CsvHelper;
using CsvHelper.Configuration;

using Lorlemex.NpxMap.Cli;
using Lorlemex.NpxMap.Common;


namespace Lorlemex.NpxMap.Utils.CliCommands;

public static class PanelDataParser
{
    /// <summary>
    /// Case-sensitive prefixes: "reveal_iteration_2" matches, while "Reveal_iteration" and
    /// "x_reveal_iteration" do not.
    /// </summary>
    private static readonly List<string> ExcludedPatterns = new()
    {
        "HT_mini_pool_",
        "reveal_iteration",
        "reveal_ver_val"
    };

    /// <summary>
    /// The comparison is exact and case-sensitive, so "Barcode" or " barcode" is kept.
    /// </summary>
    internal static bool IsBarcode(string category)
    {
        return category == "barcode";
    }

    /// <summary>
    /// A null DAR ID returns false, so that row is kept rather than dropped.
    /// </summary>
    internal static bool IsDarIdExcluded(string darId)
    {
        return darId != null && ExcludedPatterns.Any(darId.StartsWith);
    }

    /// <summary>
    /// Runs on the raw fields before any mapping, so it depends on fixed positions: index 3 holds
    /// the category and index 13 the DAR ID. If either test holds, the row is skipped.
    /// </summary>
    private static bool Filter(ShouldSkipRecordArgs row)
    {
        return IsBarcode(row.Row[3]) || IsDarIdExcluded(row.Row[13]);
    }

    /// <summary>
    /// GetRecords is lazy. The final ToList is what reads every row, before the using declarations
    /// dispose the readers on return. Lots follow the order in which each DAR ID first appears,
    /// then each panel within it. Panel and DarId are copied from the group's first record. The
    /// sets drop duplicate gene names, and a bimodal assay must also be Included. A record whose
    /// type fits none of the four lists appears only in the sets, and every lot gets version 1.0.0.
    /// </summary>
    public static List<Lot> ParseLots(string filename, ProductType productType)
    {
        var csvConfiguration = new CsvConfiguration(CultureInfo.InvariantCulture)
        {
            Delimiter = ";",
            ShouldSkipRecord = Filter
        };

        using var streamReader = new StreamReader(filename);
        using var csvReader = new CsvReader(streamReader, csvConfiguration);

        _ = csvReader.Context.RegisterClassMap<RecordMap>();

        // Grouping first by DAR ID and then by panel means one DAR ID that covers two panels gives
        // two lots.
        return csvReader.GetRecords<Record>()
                        .Where(x => x.Category.IncludeInBatch())
                        .GroupBy(x => x.DarId)
                        .Select(lotGroup => lotGroup.GroupBy(y => y.Panel)
                                                    .Select(panelGroup => new Lot
                                                    {
                                                        ProductType = productType,
                                                        Panel = panelGroup.First().Panel,
                                                        DarId = panelGroup.First().DarId,
                                                        CorrelationAssays = panelGroup.Where(x => x.IsCorrelationAssay())
                                                                                      .Select(x => x.GeneName)
                                                                                      .ToHashSet(),
                                                        BimodalAssays = panelGroup.Where(x => x.BimodalDistribution && x.Included)
                                                                                  .Select(x => x.GeneName)
                                                                                  .ToHashSet(),
                                                        CVAssays = panelGroup.Where(x => x.InCV)
                                                                             .Select(x => x.GeneName)
                                                                             .ToHashSet(),
                                                        Assays = panelGroup.Where(x => x.Type == AssayType.Assay)
                                                                           .Select(record => record.ToAssay(productType))
                                                                           .OrderBy(x => x.AssayName)
                                                                           .ToList(),
                                                        AmplificationControls = panelGroup.Where(x => x.Type == AssayType.AmplificationControl)
                                                                                          .Select(record => record.ToControlAssay(productType))
                                                                                          .OrderBy(x => x.AssayName)
                                                                                          .ToList(),
                                                        ExtensionControls = panelGroup.Where(x => x.Type == AssayType.ExtensionControl)
                                                                                      .Select(record => record.ToControlAssay(productType))
                                                                                      .OrderBy(x => x.AssayName)
                                                                                      .ToList(),
                                                        IncubationControls = panelGroup.Where(x => x.Type == AssayType.IncubationControl)
                                                                                       .Select(record => record.ToControlAssay(productType))
                                                                                       .OrderBy(x => x.AssayName)
                                                                                       .ToList(),
                                                        Version = new(1, 0, 0)
                                                    }))
                        .SelectMany(x => x)
                        .ToList();
    }
}
