using System.Globalization;
using System.Text.RegularExpressions;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Assay name as displayed on the plate reader console
/// </summary>
public readonly struct AssayName : IEquatable<AssayName>, IComparable<AssayName>
{
    /// <summary>
    /// The raw string value
    /// </summary>
    public string Value { get; }

    /// <summary>
    /// Creates an AssayName wrapping a string. Will be validated.
    /// </summary>
    /// <param name="assayName">The name to wrap</param>
    /// <exception cref="ExploreValidationException">When the name is too long, empty or does not start with A-Z</exception>
    public AssayName(string assayName)
    {
        // The length is read without a null check, so a null name throws before any validation
        // message is built.
        if (assayName.Length > 100)
        {
            throw new ExploreValidationException("Unexpectedly long name " + assayName);
        }

        if (assayName.Length < 1)
        {
            throw new ExploreValidationException("Unexpectedly empty name " + assayName);
        }

        // Both tests are needed: char.IsUpper alone also accepts uppercase letters outside A-Z,
        // and the IsLetter test rejects a leading digit or symbol.
        if (!char.IsUpper(assayName[0]) || !char.IsLetter(assayName[0]))
        {
            throw new ExploreValidationException("Assay " + assayName + " does not start with A-Z");
        }

        Value = assayName;
    }

    // This constructor skips validation, use with caution only use when you know the string is valid and more performance is needed
    internal AssayName(string assayName, SkipValidation _)
    {
        // No checks run here, so the caller must only pass strings that the public constructor
        // would accept.
        Value = assayName;
    }

    /// <summary>
    /// Parsing from csv file, so text feature key value like "MMP-1"
    /// </summary>
    /// <param name="assayName">The name to normalize</param>
    /// <returns>The normalized name</returns>
    public static AssayName Parse(string assayName)
    {
        // Whitespace normalization
        return new AssayName(Regex
            .Replace(assayName, @"\s+", " ")
            .Replace("\n", "")
            .Replace("\r", "")
            .Replace("\u00A0", "")
            .Trim());
    }

    /// <inheritdoc/>
    public bool Equals(AssayName other)
    {
        // Equality, the operators and GetHashCode all lowercase with the invariant culture, so
        // "mmp-1" and "MMP-1" are equal and hash the same, but CompareTo is case sensitive and can
        // order them apart.
        return Value.ToLower(CultureInfo.InvariantCulture) == other.Value.ToLower(CultureInfo.InvariantCulture);
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
        if (obj is AssayName assayName)
        {
            return Equals(assayName);
        }

        return false;
    }

    /// <summary>
    /// Equality test. Case insensitive
    /// </summary>
    /// <param name="o1"></param>
    /// <param name="o2"></param>
    /// <returns></returns>
    public static bool operator ==(AssayName o1, AssayName o2)
    {
        return o1.Value.ToLower(CultureInfo.InvariantCulture) == o2.Value.ToLower(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// InEquality test. Case insensitive
    /// </summary>
    /// <param name="o1"></param>
    /// <param name="o2"></param>
    /// <returns></returns>
    public static bool operator !=(AssayName o1, AssayName o2)
    {
        return o1.Value.ToLower(CultureInfo.InvariantCulture) != o2.Value.ToLower(CultureInfo.InvariantCulture);
    }

    /// <inheritdoc/>
    public int CompareTo(AssayName other)
    {
        // This ordinal-free culture comparison is case sensitive and does not match Equals; a sort
        // may return nonzero for two equal names.
        return Value.CompareTo(other.Value);
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
        return Value.ToLower(CultureInfo.InvariantCulture).GetHashCode();
    }

    /// <inheritdoc/>
    public override string ToString()
    {
        return Value;
    }
}
