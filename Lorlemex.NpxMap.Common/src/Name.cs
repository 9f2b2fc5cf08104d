using System.Diagnostics.CodeAnalysis;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Represents the customerName or similar that a person chooses on the login webpage.
/// Arbitrary string with a maximum length of <see cref="MaxLength"/> chars.
/// </summary>
public readonly struct Name : IStringType
{
    /// <summary>
    /// Max length (inclusive) of the name
    /// </summary>
    public const int MaxLength = 100;

    /// <summary>
    /// The name
    /// </summary>
    public string Value { get; }

    /// <summary>
    /// Wraps and validates a name so that it can be used in a strongly typed manner
    /// </summary>
    /// <exception cref="ExploreValidationException">When the string is invalid</exception>
    public Name(string name)
    {
        // An instance only exists once the name passes IsInvalid, so consumers need not check it
        // again.
        if (IsInvalid(name, out var reason))
        {
            throw new ExploreValidationException(reason);
        }

        Value = name;
    }

    /// <summary>
    /// Returns the name.
    /// </summary>
    public override string ToString()
    {
        return Value;
    }

    /// <summary>
    /// Return true and a failure reason if the name is invalid
    /// </summary>
    /// <param name="name">The object to test</param>
    /// <param name="reason">The string reason</param>
    /// <returns>true if name is invalid</returns>
    public static bool IsInvalid(string name, [NotNullWhen(true)] out string? reason)
    {
        reason = null;
        // Checks run in order with one reason: empty or whitespace, over 100 characters, then
        // illegal characters.
        if (string.IsNullOrWhiteSpace(name))
        {
            reason = $"{nameof(Name)} cannot be empty";
        }
        else if (name.Length > MaxLength)
        {
            // The limit is inclusive; 100 characters pass.
            reason = $"{nameof(Name)} cannot be longer than {MaxLength} characters";
        }
        else if (!name.HasValidChars())
        {
            reason = $"{nameof(Name)} contains illegal characters";
        }
        else
        {
            return false;
        }

        return true;
    }
}
