/*
 * Keeps a running arithmetic mean without storing the values, ignores NaN and infinite inputs, and
 * reports NaN until one value is accepted.
 */
using System.Collections.Generic;

namespace Lorlemex.NpxMap.QC;

public class StreamingAverage
{
    private double _average;
    public int Count { get; private set; }

    public double Average
    {
        get => Count == 0 ? double.NaN : _average;
        private set => _average = value;
    }

    public void UpdateAverageWith(double value)
    {
        if (!double.IsFinite(value))
        {
            return;
        }

        // Incremental mean: an average of 4 over 2 values plus 7 gives (8 + 7) / 3 = 5.
        _average = (_average * Count + value) / (Count + 1);
        Count++;
    }

    public void UpdateAverageWithValues(IEnumerable<double> values)
    {
        foreach (var num in values)
        {
            if (!double.IsNaN(num))
            {
                UpdateAverageWith(num);
            }
        }
    }
}
