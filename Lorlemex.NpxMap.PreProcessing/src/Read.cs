/*
 * Wraps a raw read and splits its collapsed form at a fixed common sequence.
 */
using System;

namespace Lorlemex.NpxMap.PreProcessing;

public readonly struct Read
{
    private const string CLIPPED_COLLAPSED_COMMON3 = "CTGAGTCTCTAGTATCAG";
    
    public string Value { get; init; }

    public Read(string value) => Value = value;

    public string[] SplitToCollapsedParts()
    {
        // At most two parts; one if the separator is absent.
        return new ReadCol(this).Value.Split(CLIPPED_COLLAPSED_COMMON3, 2);
    }

    public override string ToString() => Value;
}
