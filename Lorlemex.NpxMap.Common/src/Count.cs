using System.Collections.Generic;
using System.Linq;

namespace Lorlemex.NpxMap.Common
{
    /// <summary>
    /// A list of parsed count rows, built either empty or from any sequence of rows.
    /// </summary>
    public class CountsData : List<CountsRow>
    {
        public CountsData() : base() { }
        public CountsData(IEnumerable<CountsRow> records) : base(records) { }
    }

    /// <summary>
    /// Sample index and forward barcode are required; the reverse barcode may be absent.
    /// </summary>
    public class CountsRow
    {
        /// <summary> The sample index represents the index from the counts file. </summary>
        public required SampleIndex SampleIndex { get; set; }

        /// <summary> The forward barcode connects the sample index with the assay algorithm. </summary>
        public required string ForwardBarcode { get; set; }

        /// <summary> The reverse barcode connects and sample block with the assay algorithm. </summary>
        public string? ReverseBarcode { get; set; }

        /// <summary> Integer count from the sample. </summary>
        public required int Count { get; set; }
    }
}
