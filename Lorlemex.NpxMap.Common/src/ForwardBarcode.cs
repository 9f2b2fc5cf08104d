using System.Text.RegularExpressions;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// A PCR forward barcode (eg: FB9876 or FB123456).
/// The first two letters are always uppercase and represent the barcode type, FB is forward barcode.
/// They are followed by four digits, EXT1-EXT9 or AMP1-AMP9,
/// or by a digit 1-9 and then five digits, IC and three digits, or PSS and two digits.
/// </summary>
public readonly partial struct ForwardBarcode : IEquatable<ForwardBarcode>
{
    /// <summary>
    /// Two shapes match: FB followed by four digits, EXT1-EXT9 or AMP1-AMP9; or FB, a digit 1-9,
    /// then five digits, IC plus three digits, or PSS plus two digits. For example FB9876,
    /// FB123456, FB1IC001 and FB2PSS12 all match.
    /// </summary>
    [GeneratedRegex("^(FB(([0-9]{4})|(EXT[1-9])|(AMP[1-9]))|FB[1-9](([0-9]{5})|(IC[0-9]{3})|(PSS[0-9]{2})))$")]
    private static partial Regex ForwardBarcodeRegex();

    /// <summary>
    /// Wrapped forward barcode string
    /// </summary>
    public string Value { get; }

    /// <summary>
    /// Creates an ForwardBarcode wrapping a string. Will be validated.
    /// </summary>
    /// <param name="forwardBarcode">The forward barcode to wrap</param>
    /// <exception cref="ExploreValidationException">When the forward barcode has an unexpected format</exception>
    public ForwardBarcode(string forwardBarcode)
    {
        // The match is anchored and case sensitive, so lowercase "fb1234" or trailing whitespace
        // fails.
        if (!ForwardBarcodeRegex().IsMatch(forwardBarcode))
        {
            throw new ExploreValidationException("Unexpected format " + forwardBarcode);
        }

        Value = forwardBarcode;
    }

    // This constructor skips validation, use with caution only use when you know the string is valid and performance is needed
    internal ForwardBarcode(string forwardBarcode, SkipValidation _)
    {
        // No regex check runs here, so ProductType may classify a string that the public
        // constructor would reject.
        Value = forwardBarcode;
    }

    /// <summary>
    /// Only the prefix decides: FB1 means ExploreHT and everything else is Explore3072. FB1234 is
    /// four-digit form but still begins with FB1, so it counts as ExploreHT.
    /// </summary>
    public ProductType ProductType =>
        Value.StartsWith("FB1", StringComparison.InvariantCulture)
            ? ProductType.ExploreHT
            : ProductType.Explore3072;

    /// <inheritdoc/>
    public bool Equals(ForwardBarcode other)
    {
        // Barcodes compare ordinally and case sensitively, consistent with the uppercase-only
        // pattern.
        return Value == other.Value;
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
        if (obj is ForwardBarcode)
        {
            return Value == ((ForwardBarcode) obj).Value;
        }

        return false;
    }

    /// <summary>
    /// Equality test
    /// </summary>
    /// <param name="o1"></param>
    /// <param name="o2"></param>
    /// <returns></returns>
    public static bool operator ==(ForwardBarcode o1, ForwardBarcode o2)
    {
        return o1.Value == o2.Value;
    }

    /// <summary>
    /// InEquality test
    /// </summary>
    /// <param name="o1"></param>
    /// <param name="o2"></param>
    /// <returns></returns>
    public static bool operator !=(ForwardBarcode o1, ForwardBarcode o2)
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
