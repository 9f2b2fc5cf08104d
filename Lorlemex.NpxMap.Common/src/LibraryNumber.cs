using System.Globalization;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Represents a library number, from one to eight.
/// </summary>
public readonly struct LibraryNumber : IIntegerType
{
    /// <summary>
    /// The library number
    /// </summary>
    public int Value { get; }

    /// <summary>
    /// Wraps and validates a library so it can be used in a strongly typed manner
    /// </summary>
    /// <exception cref="ExploreValidationException">When the number is invalid</exception>
    public LibraryNumber(int number)
    {
        // Valid range is 1 to 8 inclusive; the upper bound is checked first, so 9 reports "more
        // than eight".
        if (number > 8)
        {
            throw new ExploreValidationException(
                $"Library number {number} cannot be more than eight.");
        }

        if (number < 1)
        {
            throw new ExploreValidationException(
                $"Library number {number} cannot be less than one.");
        }

        Value = number;
    }

    /// <summary>
    /// Default constructor, uses library number 0.
    /// </summary>
    public LibraryNumber()
    {
        Value = 0;
    }

    /// <summary>
    /// Returns the Value.
    /// </summary>
    [ForTestingAndDeserializingOnly]
    public override string ToString()
    {
        // Invariant culture keeps the digits independent of the current locale.
        return Value.ToString(CultureInfo.InvariantCulture);
    }
}
