using System.Globalization;
using System.Text.RegularExpressions;
using CsvHelper;
using CsvHelper.Configuration;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Cli;

public static partial class ProjectStatisticsExtensions
{
    /// <summary>
    /// Group 3 captures the digits after "Block_", so a name like "X_Block_2" becomes "2".
    /// </summary>
    [GeneratedRegex(@"(.*)(Block_)(\d+)")]
    private static partial Regex Regex();

    /// <summary>
    /// Creates a summary of the statistics and writes that to a file.
    /// </summary>
    public static void WriteCVSummary(this ProjectStatistics projectStatistics, string path, NormalizationType normalizationType)
    {
        var cvSummary = new CVSummary();

        foreach (var (darId, lotStatistics) in projectStatistics)
        {
            foreach (var (blockName, blockStatistics) in lotStatistics.BlockStatistics)
            {
                cvSummary.Add(
                    new CVSummaryRow
                    {
                        DataAnalysisRefID = darId.ToString(),
                        Block = ToBlockString(blockName),
                        IntraCVMeanBlock = blockStatistics.IntraCVMean,
                        InterCVMeanBlock = blockStatistics.InterCVPcMean,
                        Normalization = "Plate control",
                    }
                );
                // With intensity normalization each block gets a second row for intensity normalization,
                // alongside the plate-control row.
                if (normalizationType == NormalizationType.Intensity)
                {
                    cvSummary.Add(
                        new CVSummaryRow
                        {
                            DataAnalysisRefID = darId.ToString(),
                            Block = ToBlockString(blockName),
                            IntraCVMeanBlock = blockStatistics.IntraCVMean,
                            InterCVMeanBlock = blockStatistics.InterCVIntMean,
                            Normalization = "Intensity",
                        }
                    );
                }
            }
        }

        // Uses invariant culture so decimals always use a dot, with ';' as the field delimiter.
        CsvConfiguration config = new(CultureInfo.InvariantCulture) { Delimiter = ";" };
        using StreamWriter writer = new(path);
        using CsvWriter csv = new(writer, config);
        csv.WriteRecords(cvSummary);
    }

    /// <summary>
    /// Reveal is reported as block "1"; for other names with no "Block_" digits, the regex leaves
    /// the name unchanged.
    /// </summary>
    private static string ToBlockString(this Block block) =>
        block == Block.Reveal
            ? "1"
            : Regex().Replace(block.ToString(), "$3");
}
