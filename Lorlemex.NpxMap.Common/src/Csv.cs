/*
 * Holds the rows of a counts file as loose, nullable records and turns each into the validated
 * CountsRow form. CountsFile is a list of CountsRecord that can write itself out as CSV.
 * ToCountsRow rejects a missing sample index or forward barcode but lets the reverse barcode stay
 * null.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.IO;
using System.Linq;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using static Lorlemex.NpxMap.Common.Assay;

namespace Lorlemex.NpxMap.Common
{
    /// <summary> Represents an Explore Count file as obtained from NovaSeq run. </summary>
    public class CountsFile : List<CountsRecord>
    {
        public CountsFile() : base() { }
        public CountsFile(IEnumerable<CountsRecord> records) : base(records) { }

        /// <summary>
        /// A new StreamWriter on the path replaces any existing file rather than appending to it.
        /// </summary>
        public void Write(string path)
        {
            using StreamWriter writer = new(path);
            // With the invariant culture, numbers are written the same whatever the machine's
            // locale.
            CsvConfiguration cfg = new(CultureInfo.InvariantCulture) { Delimiter = ";" };
            using CsvWriter csv = new(writer, cfg, leaveOpen: false);
            // The column names and order come from CountsRecordMap, so it must be registered
            // before WriteRecords.
            csv.Context.RegisterClassMap<CountsRecordMap>();
            csv.WriteRecords(this);
        }
    }

    public class CountsRecord
    {
        public string? SampleIndex { get; set; }
        public string? ForwardBarcode { get; set; }
        public string? ReverseBarcode { get; set; }
        public int Count { get; set; }

        public CountsRow ToCountsRow()
        {
            return new CountsRow()
            {
                SampleIndex = new SampleIndex(SampleIndex ?? throw new ExploreValidationException("Sample index in counts file cannot be null.")),
                ForwardBarcode = ForwardBarcode ?? throw new ExploreValidationException("Forward barcode in counts file cannot be null."),
                ReverseBarcode = ReverseBarcode,
                Count = Count
            };
        }
    }
}
