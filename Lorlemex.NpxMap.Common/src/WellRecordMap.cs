/*
 * Maps plate-layout CSV headers onto WellRecord; the sample_matrix and project columns may be
 * missing without causing a failure.
 */
using CsvHelper.Configuration;

namespace Lorlemex.NpxMap.Common;

internal sealed class WellRecordMap : ClassMap<WellRecord> {
  public WellRecordMap() {
    Map(m => m.WellIndex).Name("well_id");
    Map(m => m.SampleId).Name("sample_id");
    Map(m => m.SampleType).Name("sample_type");
    Map(m => m.SampleMatrix).Optional().Name("sample_matrix");
    Map(m => m.ProjectName).Optional().Name("project");
  }
}
