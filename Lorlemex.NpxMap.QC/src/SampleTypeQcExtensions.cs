using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC;

internal static class SampleTypeQcExtensions
{
    /// <summary>
    /// True for every sample type that holds a sample or a control, false for Empty and NotUsed.
    /// </summary>
    internal static bool IsAnyValidType(this SampleType sampleType) =>
        sampleType is not (SampleType.Empty or SampleType.NotUsed);
}
