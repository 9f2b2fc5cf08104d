namespace Lorlemex.NpxMap.Common;

/// <summary>
/// The free-text comment of a run log annotation.
/// </summary>
public readonly record struct RunAnnotationComment : IStringType
{
    public string Value { get; }

    public RunAnnotationComment(string value)
    {
        Value = value;
    }

    public override string ToString() => Value;
}
