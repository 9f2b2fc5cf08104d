using System.Text.RegularExpressions;
using System.Diagnostics.CodeAnalysis;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Unique run identifier
/// </summary>
public readonly partial struct RunIdentifier : IStringType, IEquatable<RunIdentifier>
{
    /// <summary>
    /// The regex enforces the same 3-100 bounds again; in "-_" the hyphen comes just before the
    /// closing bracket, so it reads as a literal here.
    /// </summary>
    [GeneratedRegex("^[A-Za-z0-9-_]{3,100}$")]
    private static partial Regex RunIdentifierGeneratedRunRegex();

    /// <summary>
    /// The run identifier
    /// </summary>
    public string Value { get; }

    /// <summary>
    /// Wraps and validates a string
    /// </summary>
    /// <exception cref="ExploreValidationException">When the string is invalid</exception>
    public RunIdentifier(string runIdentifier)
    {
        // The reason from IsInvalid is joined to the rejected input in the message, for example
        // "RunIdentifier invalid, its length must not be shorter than 3 chars: ab".
        if (IsInvalid(runIdentifier, out var reason))
        {
            throw new ExploreValidationException($"{nameof(RunIdentifier)} invalid, {reason}: {runIdentifier}");
        }

        Value = runIdentifier;
    }

    /// <summary>
    /// Tries to create a new instance, result = null if the input was invalid, the reason for failure in the validate method <see cref="IsInvalid"/>
    /// </summary>
    /// <param name="runIdentifier">the raw string</param>
    /// <param name="result"></param>
    /// <param name="reason"></param>
    /// <returns></returns>
    public static bool TryCreate(string runIdentifier, [NotNullWhen(true)] out RunIdentifier? result, [NotNullWhen(false)]out string? reason)
    {
        // On failure result stays null, and reason is set by IsInvalid.
        result = null;
        if (IsInvalid(runIdentifier, out reason))
        {
            return false;
        }
        // Validation runs a second time in the constructor; it cannot throw here because IsInvalid
        // has just passed.
        result = new RunIdentifier(runIdentifier);
        return true;
    }

    /// <summary>
    /// True if the string satisfies the RunIdentifier constraints
    /// </summary>
    /// <param name="value">the raw string</param>
    /// <param name="reason">if it fails a reason will be created</param>
    /// <returns>true if invalid</returns>
    public static bool IsInvalid(string value, [NotNullWhen(true)]out string? reason)
    {
        reason = null;
        // The explicit length checks run before the regex so that a too long or too short value
        // gets its own reason instead of the generic illegal characters message.
        if (string.IsNullOrWhiteSpace(value))
        {
            reason = "it cannot be empty";
        }
        else if (value.Length > 100)
        {
            reason = "its length must not be longer than 100 chars";
        }
        else if (value.Length < 3)
        {
            reason = "its length must not be shorter than 3 chars";
        }
        else if (!RunIdentifierGeneratedRunRegex().Match(value).Success)
        {
            reason = "it contains illegal characters, only english alphanumeric characters and special characters - and _ are allowed";
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <inheritdoc/>
    public bool Equals(RunIdentifier other)
    {
        // Run identifiers compare ordinally and case sensitively, so "Run-1" and "run-1" differ;
        // GetHashCode follows the same rule.
        return Value == other.Value;
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
        if (obj is RunIdentifier f)
        {
            return Value == f.Value;
        }

        return false;
    }

    /// <summary>
    /// Equality test.
    /// </summary>
    /// <param name="f1"></param>
    /// <param name="f2"></param>
    /// <returns></returns>
    public static bool operator ==(RunIdentifier f1, RunIdentifier f2)
    {
        return f1.Value == f2.Value;
    }

    /// <summary>
    /// InEquality test. Case sensitivity
    /// </summary>
    /// <param name="f1"></param>
    /// <param name="f2"></param>
    /// <returns></returns>
    public static bool operator !=(RunIdentifier f1, RunIdentifier f2)
    {
        return f1.Value != f2.Value;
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
