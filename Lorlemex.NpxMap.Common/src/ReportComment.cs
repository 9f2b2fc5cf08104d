using System.Diagnostics.CodeAnalysis;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Represents a comment on a report
/// Arbitrary string with a maximum length of <see cref="MaxLength"/> chars.
/// </summary>
public readonly struct ReportComment : IStringType
{
    /// <summary>
    /// Max length (inclusive) of the name
    /// </summary>
    public const int MaxLength = 5_000;

    /// <summary>
    /// The name
    /// </summary>
    public string Value { get; }

    /// <summary>
    /// Wraps and validates a comment so that it can be used in a strongly typed manner
    /// </summary>
    /// <exception cref="ExploreValidationException">When the string is invalid</exception>
    public ReportComment(string reportComment)
    {
        // Validation runs before Value is set, so invalid comments never produce an instance.
        if (IsInvalid(reportComment, out var reason))
        {
            throw new ExploreValidationException(reason);
        }

        Value = reportComment;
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
    /// <param name="reportComment">The object to test</param>
    /// <param name="reason">The string reason</param>
    /// <returns>true if name is invalid</returns>
    public static bool IsInvalid(string reportComment, [NotNullWhen(true)] out string? reason)
    {
        reason = null;
        // A whitespace-only comment counts as empty and is rejected.
        if (string.IsNullOrWhiteSpace(reportComment))
        {
            reason = "Report comment cannot be empty";
        }
        else if (reportComment.Length > MaxLength)
        {
            // The limit is inclusive: 5000 characters pass and 5001 fail.
            reason = $"Report comment cannot be longer than {MaxLength} characters";
        }
        else if (!reportComment.HasValidChars())
        {
            reason = "Report comment contains illegal characters";
        }
        else
        {
            return false;
        }

        return true;
    }
}
