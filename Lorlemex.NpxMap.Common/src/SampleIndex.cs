/*
 * Wraps a well position from 1 to 96 used as a sample index. It can be parsed from a string such
 * as i1200, where a three-digit number from 1 to 384 is folded onto 1..96. GetCompleteSampleIndex
 * rebuilds the full form from an index plate's number and index list version.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Lorlemex.NpxMap.Common;

public readonly partial struct SampleIndex : IIntegerType, IEquatable<SampleIndex>
{
    public int Value { get; }

    [GeneratedRegex(@"^i[0-9]{4}$")]
    private static partial Regex Regex();

    /// <summary>
    /// Copies the well number unchanged, since both types use the range 1..96.
    /// </summary>
    public SampleIndex(WellIndex wellIndex)
    {
        Value = wellIndex.Value;
    }

    public SampleIndex(string sampleIndex)
    {
        if (sampleIndex.Length != 5)
            throw new ExploreValidationException($"Expected {sampleIndex} to be of length 5");

        if (!Regex().IsMatch(sampleIndex))
            throw new ExploreValidationException($"Unexpected format {sampleIndex}");

        // Skips the leading i and the digit after it; for i1200 the parsed number is 200.
        var number = int.Parse(sampleIndex[2..], CultureInfo.InvariantCulture);
        if (number is < 1 or > 384)
            throw new ExploreValidationException($"Value {sampleIndex} is out of range [1; 384]");

        // Folds 1..384 onto 1..96 in blocks of 96: 200 gives 199 % 96 + 1 = 8, while 96 stays 96
        // and 97 becomes 1.
        Value = (number - 1) % 96 + 1;
    }

    public bool Equals(SampleIndex other) => Value.Equals(other.Value);

    public override bool Equals([NotNullWhen(true)] object? obj) => obj is SampleIndex them && Value.Equals(them.Value);

    public static bool operator ==(SampleIndex o1, SampleIndex o2) => o1.Value.Equals(o2.Value);
    public static bool operator !=(SampleIndex o1, SampleIndex o2) => !o1.Value.Equals(o2.Value);

    public override int GetHashCode() => Value.GetHashCode();
    public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);

    public string GetCompleteSampleIndex(IndexPlate indexPlate)
    {
        var indexPlateNumber = indexPlate.Name.ToNumber();
        // Reverses the fold using the plate number: Value 8 on plate 3 gives 8 + 96 * 2 = 200,
        // padded to three digits after the version.
        var number = Value + 96 * (indexPlateNumber - 1);
        return $"i{indexPlate.GetIndexListVersion().Value}{number:D3}";
    }
}
