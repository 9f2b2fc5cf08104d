/*
 * Maps the counts CSV headers sample_index, forward_barcode, reverse_barcode and count onto
 * CountsRecord properties for CsvHelper.
 */
using CsvHelper.Configuration;

namespace Lorlemex.NpxMap.Common;

public sealed class CountsRecordMap : ClassMap<CountsRecord> {
  public CountsRecordMap() {
    Map(m => m.SampleIndex).Name("sample_index");
    Map(m => m.ForwardBarcode).Name("forward_barcode");
    Map(m => m.ReverseBarcode).Name("reverse_barcode");
    Map(m => m.Count).Name("count");
  }
}
