/*
 * Holds a sample source plate identifier that must be SS followed by exactly six digits. Other
 * strings are rejected at construction with an ExploreValidationException. Equality, hashing and
 * printing use that string, exactly as SamplePlate does with its SP prefix.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace Lorlemex.NpxMap.Common;

public readonly partial struct SampleSourcePlate : IEquatable<SampleSourcePlate>, IStringType
{
    private readonly string _value;
    public string Value => _value;

    [GeneratedRegex(@"^SS\d{6}$")]
    private static partial Regex SampleSourcePlateRegex();

    public SampleSourcePlate(string sampleSourcePlate)
    {
        if (IsInvalid(sampleSourcePlate))
            throw new ExploreValidationException("Invalid parameter sampleSourcePlate");

        _value = sampleSourcePlate;
    }

    public override string ToString()
    {
        return _value;
    }

    /// <summary>
    /// Static, so a caller can check a candidate string before constructing; true means
    /// construction would throw.
    /// </summary>
    public static bool IsInvalid(string sampleSourcePlate) => !SampleSourcePlateRegex().IsMatch(sampleSourcePlate);

    /// <summary>
    /// Ordinal string equality; ss123456 would already have been rejected, because the pattern is
    /// case-sensitive.
    /// </summary>
    public bool Equals(SampleSourcePlate other) => _value == other._value;

    public override bool Equals([NotNullWhen(true)] object? obj) => obj is SampleSourcePlate plate && Equals(plate);

    public static bool operator ==(SampleSourcePlate o1, SampleSourcePlate o2) => o1.Equals(o2);

    public static bool operator !=(SampleSourcePlate o1, SampleSourcePlate o2) => !o1.Equals(o2);

    public override int GetHashCode()
    {
        return _value.GetHashCode();
    }
}
