/*
 * Holds summary rows, each tying a data analysis reference and block to intra and inter mean
 * values and a normalization label.
 */
using System.Collections.Generic;

namespace Lorlemex.NpxMap.Cli {
    public class CVSummary : List<CVSummaryRow> {
    }

    public class CVSummaryRow {
        public string DataAnalysisRefID { get; init; }
        public string Block { get; init; }
        public double IntraCVMeanBlock { get; init; }
        public double InterCVMeanBlock { get; init; }
        public string Normalization { get; init; }
    }
}
