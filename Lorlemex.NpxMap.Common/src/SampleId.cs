namespace Lorlemex.NpxMap.Common;

/// <summary>
/// The id of the sample in a plate layout well.
/// </summary>
public readonly record struct SampleId : IStringType
{
    public string Value { get; }

    public SampleId(string value)
    {
        Value = value;
    }

    public override string ToString() => Value;
}
