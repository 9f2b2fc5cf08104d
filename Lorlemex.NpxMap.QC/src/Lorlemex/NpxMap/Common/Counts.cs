using System.Globalization;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Read count of one assay (or, summed, of one sample) in one well.
/// </summary>
public readonly struct Counts : IIntegerType
{
    public int Value { get; }

    public Counts(int value) => Value = value;

    public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
}
