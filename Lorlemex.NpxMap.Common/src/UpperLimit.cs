/*
 * Wraps a double whose ToString uses invariant culture, so 1.5 always prints "1.5".
 */
using System.Globalization;

namespace Lorlemex.NpxMap.Common;

public readonly struct UpperLimit
{
    public double Value { get; }

    public UpperLimit(double upperLimit)
    {
        Value = upperLimit;
    }

    public override string ToString()
    {
        return Value.ToString(CultureInfo.InvariantCulture);
    }
}
