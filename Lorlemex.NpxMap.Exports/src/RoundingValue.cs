using System.Globalization;

namespace Lorlemex.NpxMap.Exports;

/// <summary>
/// Number of decimals a rounding operation keeps.
/// </summary>
public readonly record struct RoundingValue(int Value)
{
    public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
}
