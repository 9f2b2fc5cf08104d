using System.Text.RegularExpressions;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Lorlemex id/name as displayed on the plate reader console
/// </summary>
public readonly partial struct LorlemexId : IEquatable<LorlemexId>
{
    [GeneratedRegex(@"^OID\d+$")]
    private static partial Regex LorlemexIdRegex();

    /// <summary>
    /// The raw string value
    /// </summary>
    public string Value { get; }

    /// <summary>
    /// Wraps and validates a string
    /// </summary>
    /// <exception cref="ExploreValidationException">When the string is invalid</exception>
    public LorlemexId(string lorlemexId)
    {
        // This length test runs before the regex and gives a clearer message; "OID" alone has
        // length 3 and is rejected here.
        if (lorlemexId.Length < 4)
        {
            throw new ExploreValidationException("Expected " + lorlemexId + " to be of length 4 or greater");
        }

        // The pattern requires the uppercase prefix OID followed by at least one digit, so "OID12"
        // passes and "oid12" or "OID1a" fail.
        if (!LorlemexIdRegex().IsMatch(lorlemexId))
        {
            throw new ExploreValidationException("Unexpected format " + lorlemexId);
        }

        Value = lorlemexId;
    }

    // This constructor skips validation, use with caution only use when you know the string is valid and performance is needed
    internal LorlemexId(string lorlemexId, SkipValidation _)
    {
        // No validation runs, so the caller must supply a string that matches the public
        // constructor's rules.
        Value = lorlemexId;
    }

    /// <inheritdoc/>
    public bool Equals(LorlemexId other)
    {
        // Comparison is ordinal and case sensitive.
        return Value == other.Value;
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
        if (obj is LorlemexId)
        {
            return Value == ((LorlemexId) obj).Value;
        }

        return false;
    }

    /// <summary>
    /// Equality test
    /// </summary>
    /// <param name="o1"></param>
    /// <param name="o2"></param>
    /// <returns></returns>
    public static bool operator ==(LorlemexId o1, LorlemexId o2)
    {
        return o1.Value == o2.Value;
    }

    /// <summary>
    /// InEquality test
    /// </summary>
    /// <param name="o1"></param>
    /// <param name="o2"></param>
    /// <returns></returns>
    public static bool operator !=(LorlemexId o1, LorlemexId o2)
    {
        return o1.Value != o2.Value;
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }

    /// <inheritdoc/>
    public override string ToString()
    {
        return Value;
    }
}
