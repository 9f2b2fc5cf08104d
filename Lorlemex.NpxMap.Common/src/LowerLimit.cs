using System.Globalization;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Unit is NPX, could be negative.
/// </summary>
public readonly struct LowerLimit
{
    /// <summary>
    /// Any double is accepted, including negatives, NaN and infinities.
    /// </summary>
    public double Value { get; }

    /// <summary>
    /// Wraps a double
    /// </summary>
    /// <param name="lowerLimit">raw double</param>
    public LowerLimit(double lowerLimit)
    {
        Value = lowerLimit;
    }

    /// <inheritdoc/>
    public override string ToString()
    {
        // Invariant culture always uses '.' as the decimal separator, for example -1.5 and never
        // "-1,5".
        return Value.ToString(CultureInfo.InvariantCulture);
    }
}
