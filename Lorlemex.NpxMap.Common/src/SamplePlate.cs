/*
 * Holds a sample plate identifier that must be SP followed by exactly six digits. Any other string
 * is rejected at construction with an ExploreValidationException. Equality, hashing and printing
 * all go through that string.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace Lorlemex.NpxMap.Common;

public readonly partial struct SamplePlate : IEquatable<SamplePlate>, IStringType
{
    private readonly string _value;
    public string Value => _value;

    [GeneratedRegex(@"^SP\d{6}$")]
    private static partial Regex SamplePlateRegex();

    public SamplePlate(string samplePlate)
    {
        if (IsInvalid(samplePlate))
            throw new ExploreValidationException("Invalid parameter samplePlate");

        _value = samplePlate;
    }

    public override string ToString()
    {
        return _value;
    }

    /// <summary>
    /// Static, so callers can test a string before constructing and avoid the exception.
    /// </summary>
    public static bool IsInvalid(string samplePlate) => !SamplePlateRegex().IsMatch(samplePlate);

    /// <summary>
    /// Ordinal string comparison, so the SP prefix is case-sensitive in both validation and
    /// equality.
    /// </summary>
    public bool Equals(SamplePlate other) => _value == other._value;

    public override bool Equals([NotNullWhen(true)] object? obj) => obj is SamplePlate plate && Equals(plate);

    public static bool operator ==(SamplePlate o1, SamplePlate o2) => o1.Equals(o2);

    public static bool operator !=(SamplePlate o1, SamplePlate o2) => !o1.Equals(o2);

    public override int GetHashCode()
    {
        return _value.GetHashCode();
    }
}
