namespace Lorlemex.NpxMap.Common;

/// <summary>
/// The kind of sample in a plate layout well; written in plate layouts as SAMPLE, PLATE_CONTROL,
/// NEGATIVE_CONTROL, SAMPLE_CONTROL, EMPTY and NOT_USED.
/// </summary>
public enum SampleType
{
    Sample,
    PlateControl,
    NegativeControl,
    SampleControl,
    Empty,
    NotUsed,
}
