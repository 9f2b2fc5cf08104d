namespace Lorlemex.NpxMap.Common;

/// <summary>
/// The id of a sample plate; a plate layout file is named after it.
/// </summary>
public readonly record struct PlateId : IStringType
{
    public string Value { get; }

    public PlateId(string value)
    {
        Value = value;
    }

    public override string ToString() => Value;
}
