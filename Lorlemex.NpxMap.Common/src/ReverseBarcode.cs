using System.Text.RegularExpressions;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// A PCR reverse barcode (eg: RB4567 or RB123456).
/// The first two letters are always uppercase and represent the barcode type, RB is reverse barcode.
/// They are followed by four digits, EXT1-EXT9 or AMP1-AMP9,
/// or by a digit 1-9 and then five digits, IC and three digits, or PSS and two digits.
/// </summary>
public readonly partial struct ReverseBarcode : IEquatable<ReverseBarcode>
{
    /// <summary>
    /// This has the same shape as the forward pattern but with an RB prefix; RB4567 and RB123456
    /// both match.
    /// </summary>
    [GeneratedRegex("^(RB(([0-9]{4})|(EXT[1-9])|(AMP[1-9]))|RB[1-9](([0-9]{5})|(IC[0-9]{3})|(PSS[0-9]{2})))$")]
    private static partial Regex ReverseBarcodeRegex();

    /// <summary>
    /// Wrapped reverse barcode string
    /// </summary>
    public string Value { get; }

    /// <summary>
    /// Wraps and validates a string
    /// </summary>
    /// <exception cref="ExploreValidationException">When the string is invalid</exception>
    public ReverseBarcode(string reverseBarcode)
    {
        // The match is anchored and case sensitive, so lowercase prefixes or extra whitespace
        // fail.
        if (!ReverseBarcodeRegex().IsMatch(reverseBarcode))
        {
            throw new ExploreValidationException("Unexpected format " + reverseBarcode);
        }

        Value = reverseBarcode;
    }

    // This constructor skips validation, use with caution only use when you know the string is valid and performance is needed
    internal ReverseBarcode(string reverseBarcode, SkipValidation _)
    {
        // Skips the regex, so the caller must already know the string matches.
        Value = reverseBarcode;
    }

    /// <summary>
    /// Only the RB1 prefix picks ExploreHT; four-digit codes like RB1234 also start with RB1 and
    /// are classified as ExploreHT.
    /// </summary>
    public ProductType ProductType =>
        Value.StartsWith("RB1", StringComparison.InvariantCulture)
            ? ProductType.ExploreHT
            : ProductType.Explore3072;

    /// <inheritdoc/>
    public bool Equals(ReverseBarcode other)
    {
        return Value == other.Value;
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
        if (obj is ReverseBarcode)
        {
            return Value == ((ReverseBarcode) obj).Value;
        }

        return false;
    }

    /// <summary>
    /// Equality test
    /// </summary>
    /// <param name="o1"></param>
    /// <param name="o2"></param>
    /// <returns></returns>
    public static bool operator ==(ReverseBarcode o1, ReverseBarcode o2)
    {
        return o1.Value == o2.Value;
    }

    /// <summary>
    /// InEquality test
    /// </summary>
    /// <param name="o1"></param>
    /// <param name="o2"></param>
    /// <returns></returns>
    public static bool operator !=(ReverseBarcode o1, ReverseBarcode o2)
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
