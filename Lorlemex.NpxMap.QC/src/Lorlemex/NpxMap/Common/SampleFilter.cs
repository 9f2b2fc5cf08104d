namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Holds one flag per well, in well order; every filtered getter on AssayData zips its per-well
/// list against Value, so the lengths must line up.
/// </summary>
public class SampleFilter
{
    public List<bool> Value { get; private set; }

    /// <summary>
    /// Create sample filter from samples list. If sample type in the sample list is inside the allowed sample types list
    /// the corresponding position of the filter is true.
    /// </summary>
    /// <param name="samples"></param>
    /// <param name="allowedSampleTypes"></param>
    internal SampleFilter(List<Well> samples, List<SampleType> allowedSampleTypes)
    {
        var sampleTypes = samples
            .Select(s => s.SampleType);

        Value = sampleTypes.Select(allowedSampleTypes.Contains).ToList();
    }

    /// <summary>
    /// Create sample filter using samples list. If sample type in the sample list is inside the allowed sample
    /// types list and the value in the filter is true, then the corresponding position of the filter is true.
    /// </summary>
    /// <param name="samples"></param>
    /// <param name="allowedSampleTypes"></param>
    /// <param name="filter"></param>
    internal SampleFilter(List<Well> samples, List<SampleType> allowedSampleTypes, List<bool> filter)
    {
        // Zip stops at the shorter list, so a filter shorter than samples yields a shorter Value
        // with no error.
        var sampleTypes = samples
            .Select(s => s.SampleType)
            .Zip(filter, (sampleType, a) => (sampleType, a));

        Value = sampleTypes.Select(sample => allowedSampleTypes.Contains(sample.Item1) && sample.Item2).ToList();
    }

    /// <summary>
    /// Create sample filter combining two lists using and logic.
    /// </summary>
    /// <param name="first"></param>
    /// <param name="second"></param>
    /// <exception cref="ExploreValidationException"></exception>
    private SampleFilter(List<bool> first, List<bool> second)
    {
        // Unequal lengths are refused here, unlike the constructors, because a silent Zip
        // truncation would misalign wells.
        if (first.Count != second.Count)
        {
            throw new ExploreValidationException("Lists must have the same length to be merged");
        }

        Value = first.Zip(second, (f, s) => f && s).ToList();
    }

    public static SampleFilter GetMergedSampleFilter(SampleFilter first, SampleFilter second)
    {
        return new SampleFilter(first.Value, second.Value);
    }

    /// <summary>
    /// True when at least one well is kept; an empty filter gives false.
    /// </summary>
    public bool Any()
    {
        return Value.Any(f => f);
    }

    /// <summary>
    /// Number of kept wells, not the length of Value.
    /// </summary>
    public int Count()
    {
        return Value.Count(f => f);
    }
}
