using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC;

internal static class SampleTypeQcExtensions
{
    /// <summary>
    /// True for the control sample types (plate, negative and sample controls), which fail the
    /// internal control count checks where an ordinary sample only warns.
    /// </summary>
    internal static bool IsAnyValidType(this SampleType sampleType) =>
        sampleType is SampleType.PlateControl or SampleType.NegativeControl or SampleType.SampleControl;
}
