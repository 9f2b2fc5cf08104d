/*
 * Holds one block's assays and QC results and answers filtered queries over them. Several lists
 * are matched only by position: AssayQcWarns follows the order of GetAllAssays(), and
 * SampleBlockQcStatus follows the order of the sample types and sample filter passed in. Zip stops
 * at the shorter sequence, so a length mismatch silently drops trailing items instead of failing.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC;

public class BlockData
{
    public required Block Block { get; set; }
    public List<SampleBlockQcStatus> SampleBlockQcStatus { get; set; } = new();
    public List<Counts> CountsPerSample { get; set; } = new();
    public BlockQCStatus BlockQcStatus { get; set; } = default;
    public List<AssayQcWarn> AssayQcWarns { set; get; } = new();
    public SystematicEffects SystematicEffects { get; set; } = default;
    public required AssayData ExtCtrl { get; init; }
    public required AssayData IncCtrl { get; init; }
    public required AssayData AmpCtrl { get; init; }
    /// <summary>
    /// Readable only inside the class, so callers reach assays through the query methods, which
    /// decide whether excluded assays appear.
    /// </summary>
    public required List<AssayData> Assays { private get; init; }
    public bool IsFailed => BlockQcStatus.IsFailed();
    /// <summary>
    /// Yields ExtCtrl, IncCtrl and AmpCtrl first, in that fixed order, then the non-control assays;
    /// with includeAll false only Included assays follow.
    /// </summary>
    public IEnumerable<AssayData> GetAllAssays(bool includeAll = false)
    {
        yield return ExtCtrl;
        yield return IncCtrl;
        yield return AmpCtrl;
        foreach (var assay in GetNonControlAssays(includeAll)) yield return assay;
    }

    /// <summary>
    /// Pairs each assay with its warn by position, then keeps real assays whose warn equals PASS
    /// exactly, so a warn with any extra flag set is dropped.
    /// </summary>
    public IEnumerable<AssayData> GetNonControlAssaysPassedQc() =>
         GetAllAssays()
            .Zip(AssayQcWarns, (assay, assayQcWarn) => (assay, assayQcWarn))
            .Where(x => x.assay.AssayType==AssayType.Assay)
            .Where(x => x.assayQcWarn == AssayQcWarn.PASS)
            .Select(x => x.assay);

    public IEnumerable<AssayData> GetNonControlAssays(bool includeAll = false) =>
        Assays.Where(x=> includeAll || x.AssayCategory == AssayCategory.Included);

    /// <summary>
    /// Reads the whole Assays list, so excluded assays are returned when the lot marks them as CV
    /// assays.
    /// </summary>
    public IEnumerable<AssayData> GetCVAssays(Lot lot) => Assays.Where(x => lot.IsCVAssay(x.AssayName));
    /// <summary>
    /// Example: sample types [A, B], filter [true, false] and two statuses give one warn, built
    /// from the first status with type A.
    /// </summary>
    public IEnumerable<SampleBlockQcWarn> GetFilteredSampleBlockQcWarn(IEnumerable<SampleType> sampleTypes,
        SampleFilter filter) =>
        sampleTypes.Zip(filter.Value, (sampleType, retain) => (sampleType, retain))
            .Zip(SampleBlockQcStatus, (sample, qcStatus) => (sample, qcStatus))
            .Where(tuple => tuple.sample.retain)
            .Select(x => x.qcStatus.ToSampleBlockQcWarn(x.sample.sampleType)); 
    
    public IEnumerable<SampleBlockQcFail> GetFilteredSampleBlockQcFail(SampleFilter filter) => SampleBlockQcStatus
        .Select(x => x.ToSampleBlockQcFail())
        .Zip(filter.Value, (qcStatus, retain) => (qcStatus, retain))
        .Where(tuple => tuple.retain)
        .Select(tuple => tuple.qcStatus);
    
    public List<SampleBlockQcStatus> GetFilteredSampleBlockQcStatus(SampleFilter filter) => SampleBlockQcStatus
        .Zip(filter.Value, (qcStatus, retain) => (qcStatus, retain))
        .Where(tuple => tuple.retain)
        .Select(tuple => tuple.qcStatus)
        .ToList();
    
    public IEnumerable<SampleBlockQcDisplayLabel> GetFilteredSampleBlockQcDisplayLabels(IEnumerable<SampleType> sampleTypes,
        SampleFilter filter) =>
        sampleTypes.Zip(filter.Value, (sampleType, retain) => (sampleType, retain))
            .Zip(SampleBlockQcStatus, (sample, qcStatus) => (sample, qcStatus))
            .Where(tuple => tuple.sample.retain)
            .Select(x => x.qcStatus.ToSampleBlockQcDisplayLabel(x.sample.sampleType));
    
    public IEnumerable<AssayData> GetAssaysWithWarnings() =>
        GetAllAssays()
            .Zip(AssayQcWarns, (assayData, assayQcWarn) => (assayData, assayQcWarn))
            .Where(assayTuple => assayTuple.assayQcWarn.HasFlag(AssayQcWarn.WARN)).Select(assayTuple => assayTuple.assayData);
}
