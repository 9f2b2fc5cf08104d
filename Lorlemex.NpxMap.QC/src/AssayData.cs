/*
 * Holds one assay's identifiers and its per-well value lists (counts, extension NPX, plate-control
 * and intensity normalized NPX), and selects values from them with a SampleFilter whose boolean
 * list lines up with those lists by position. The filtered getters pair each value with the filter
 * entry at the same index and keep the ones marked true. The NoQc methods rebuild normalized
 * values from ExtNpx against a median of plate-control or sample wells, using filters from
 * RunUnitData. PossibleToZip checks that the lists being paired have equal lengths.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC;

public class AssayData
{
    public required ForwardBarcode ForwardBarcode { get; init; }
    public required LorlemexId LorlemexId { get; init; }
    public required AssayName AssayName { get; init; }
    public required AssayType AssayType { get; init; }
    public required AssayCategory AssayCategory { get; init; }
    public required UniprotId UniprotId { get; init; }
    public required SystematicEffects SystematicEffects { get; set; }
    /// <summary>
    /// The per-well lists are read by position against SampleFilter.Value, so index i in each list
    /// refers to the same well.
    /// </summary>
    public List<NpxPcNorm> NpxPcNorm { get; set; } = [];
    public List<NpxIntNorm> NpxIntNorm { get; set; } = [];
    public List<ExtNpx> ExtNpx { get; set; } = [];
    public List<Counts> Counts { get; set; } = [];
    public IntraCV? IntraCV { get; set; }
    public IEnumerable<NpxPcNorm> GetNpxPcNorm => NpxPcNorm;
    public IEnumerable<NpxIntNorm> GetNpxIntNorm => NpxIntNorm;
    public IEnumerable<ExtNpx> GetExtNpx => ExtNpx;
    public IEnumerable<Counts> GetCounts => Counts;

    /// <summary>
    /// Zip stops at the shorter sequence, so a filter shorter than Counts drops the trailing wells
    /// instead of throwing.
    /// </summary>
    public IEnumerable<Counts> GetFilteredCounts(SampleFilter filter) =>
        Counts.Zip(filter.Value, (counts, retained) => (counts, retained))
            .Where(tuple => tuple.retained)
            .Select(tuple => tuple.counts);

    public IEnumerable<ExtNpx> GetFilteredExtNpx(SampleFilter filter) =>
        ExtNpx.Zip(filter.Value, (extNPX, retained) => (extNPX, retained))
            .Where(tuple => tuple.retained)
            .Select(tuple => tuple.extNPX);

    /// <summary>
    /// For each retained well, the intensity value is used only when the project uses Intensity and
    /// the assay is not in the lot's bimodal assays; otherwise the plate-control value is used.
    /// Example: an Intensity project, a non-bimodal assay and the filter [true,false,true] give the
    /// NpxIntNorm values of wells 0 and 2.
    /// </summary>
    public IEnumerable<double> GetFilteredNpx(SampleFilter filter, Lot lot, NormalizationType projectNormalization) 
    {
        var bimodalAssays = lot.BimodalAssays;
        return NpxPcNorm.Zip(NpxIntNorm, (npxPcNorm, npxIntNorm) => (npxPcNorm, npxIntNorm))
            .Zip(filter.Value, (npx, retained) => (npx, retained))
            .Where(tuple => tuple.retained)
            .Select(tuple =>
                projectNormalization == NormalizationType.Intensity && !bimodalAssays.Contains(AssayName)
                    ? tuple.npx.npxIntNorm.Value
                    : tuple.npx.npxPcNorm.Value
            );
    }

    public IEnumerable<NpxIntNorm> GetFilteredIntNpx(SampleFilter filter) =>
        NpxIntNorm.Zip(filter.Value, (npxIntNorm, retained) => (npxIntNorm, retained))
            .Where(tuple => tuple.retained)
            .Select(tuple => tuple.npxIntNorm);

    public IEnumerable<NpxPcNorm> GetFilteredPcNpx(SampleFilter filter) =>
        NpxPcNorm.Zip(filter.Value, (npxPcNorm, retained) => (npxPcNorm, retained))
            .Where(tuple => tuple.retained)
            .Select(tuple => tuple.npxPcNorm);

    public IEnumerable<Counts> GetAllCounts() =>
        Counts;

    public IEnumerable<double> GetFilteredNoQcExtValues(SampleFilter filter, List<SampleType> sampleTypes)
    {
        var lists = new List<int> { filter.Value.Count, sampleTypes.Count, ExtNpx.Count() };
        
        // Unlike the other getters, this one throws on mismatched lengths instead of letting Zip
        // truncate.
        if (lists.Distinct().Count() != 1)
        {
            throw new ExploreException("Different lengths lists");
        }

        // The three-way Zip yields (ExtNpx, SampleType, retained) tuples. Retained sample-control
        // wells produce NaN, so they keep their position but carry no value.
        return GetExtNpx.Zip(
                    sampleTypes,
                    filter.Value.AsEnumerable())
                .Where(x => x.Item3)
                .Select(x => x.Item2 == SampleType.SampleControl ? double.NaN : x.Item1.Value);
    }

    public IEnumerable<double> GetFilteredNoQcPcNorm(RunUnitData runUnit, SampleFilter filter)
    {
        var plateControlsFilter = runUnit.GetSampleFilter(SampleType.PlateControl);

        var samples = new List<SampleType>
            { SampleType.Sample, SampleType.PlateControl, SampleType.NegativeControl, SampleType.SampleControl };
        var sampleFilter = runUnit.GetSampleFilter(samples);

        // With no plate-control well there is no median to normalize against, so each retained
        // well gets NaN. Counting the true entries keeps the output length the same as the normal
        // path would give.
        if (AssayCategory != AssayCategory.Included || !plateControlsFilter.Value.Contains(true))
        {
            return Enumerable.Repeat(double.NaN, filter.Value.Count(x => x));
        }

        var plateControlExtNpxsMedian = GetFilteredExtNpx(plateControlsFilter).Median();
        List<NpxPcNorm> npxPcNorms = [];

        var lengths = new List<int> { ExtNpx.Count(), sampleFilter.Value.Count };
        
        PossibleToZip(lengths);
        // Every well of the four listed types is normalized against the plate-control median, and
        // any other well gets NaN, so the list keeps one entry per well before the caller's filter
        // is applied.
        npxPcNorms = GetExtNpx.Zip(sampleFilter.Value, (extNpx, calculate) => (extNpx, calculate))
            .Select(tuple => tuple.calculate ? new NpxPcNorm(tuple.extNpx, plateControlExtNpxsMedian) : new NpxPcNorm(double.NaN)).ToList();

        var lengths2 = new List<int> { npxPcNorms.Count, filter.Value.Count };
        PossibleToZip(lengths2);

        return npxPcNorms.Zip(filter.Value, (noQcNormValue, include) => (noQcNormValue, include))
            .Where(x => x.include)
            .Select(x => x.noQcNormValue.Value);
    }

    public IEnumerable<double> GetFilteredNoQcIntNorm(RunUnitData runUnit, Lot lot, SampleFilter filter)
    {
        var samplesFilter = runUnit.GetSampleFilter(SampleType.Sample);

        var samples = new List<SampleType>
            { SampleType.Sample, SampleType.PlateControl, SampleType.NegativeControl, SampleType.SampleControl };
        var sampleFilter = runUnit.GetSampleFilter(samples);

        if (AssayCategory != AssayCategory.Included)
        {
            return Enumerable.Repeat(double.NaN, filter.Value.Count(x => x)).ToList();
        }

        // Bimodal assays are normalized against plate controls instead of samples, the same choice
        // GetFilteredNpx makes.
        if (lot.BimodalAssays.Contains(AssayName))
        {
            return GetFilteredNoQcPcNorm(runUnit, filter);
        }

        List<NpxIntNorm> npxIntNorms;
        // The median is taken over Sample wells only. With no Sample well, every entry is NaN, one
        // for each ExtNpx element.
        if (samplesFilter.Value.Contains(true))
        {
            var sampleExtNpxsMedian = GetFilteredExtNpx(samplesFilter).Median();

            var lengths = new List<int> { ExtNpx.Count(), sampleFilter.Value.Count };
            
            PossibleToZip(lengths);
            npxIntNorms = GetExtNpx.Zip(sampleFilter.Value, (extNpx, calculate) => (extNpx, calculate))
                .Select(tuple =>
                    tuple.calculate ? new NpxIntNorm(tuple.extNpx, sampleExtNpxsMedian) : new NpxIntNorm(double.NaN))
                .ToList();
        }
        else
        {
            npxIntNorms = Enumerable.Repeat(new NpxIntNorm(double.NaN), ExtNpx.Count).ToList();
        }

        var lengths2 = new List<int> { npxIntNorms.Count, filter.Value.Count };
        PossibleToZip(lengths2);

        return npxIntNorms.Zip(filter.Value, (noQcNormValue, include) => (noQcNormValue, include))
            .Where(x => x.include)
            .Select(x => x.noQcNormValue.Value);
    }
    
    /// <summary>
    /// Throws unless all the given lengths are equal: {96, 96} passes and {96, 88} throws. An empty
    /// list also throws, because it has zero distinct values.
    /// </summary>
    private static void PossibleToZip(List<int> listLengths) 
    {
        if (listLengths.Distinct().Count() != 1)
        {
            throw new ExploreException("Lists of different lengths cannot be zipped");
        }
    }
}
