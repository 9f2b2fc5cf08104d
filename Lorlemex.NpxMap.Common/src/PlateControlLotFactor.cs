using System.Globalization;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Lot Control factor
/// </summary>
public readonly struct PlateControlLotFactor
{
    /// <summary>
    /// Any double is stored unchanged, including zero, negatives and NaN.
    /// </summary>
    public double Value { get; }

    /// <summary>
    /// Wraps a double
    /// </summary>
    /// <param name="lotFactor">raw double</param>
    public PlateControlLotFactor(double lotFactor)
    {
        Value = lotFactor;
    }

    /// <inheritdoc/>
    public override string ToString()
    {
        // Invariant culture keeps '.' as the decimal separator in every locale.
        return Value.ToString(CultureInfo.InvariantCulture);
    }
}
