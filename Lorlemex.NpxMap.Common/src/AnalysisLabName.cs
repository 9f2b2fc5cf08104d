using System.Diagnostics.CodeAnalysis;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Represents the AnalysisLabName used in the metadata document.
/// Arbitrary string with a maximum length of <see cref="MaxLength"/> chars.
/// </summary>
public readonly struct AnalysisLabName : IStringType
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
    /// Wraps and validates an AnalysisLab name so that it can be used in a strongly typed manner
    /// </summary>
    /// <exception cref="ExploreValidationException">When the string is invalid</exception>
    public AnalysisLabName(string analysisLabName)
    {
        // Validation runs before Value is assigned, so an instance never holds a string that
        // failed a check.
        if (IsInvalid(analysisLabName, out var reason))
        {
            throw new ExploreValidationException(reason);
        }

        Value = analysisLabName;
    }

    /// <summary>
    /// Returns the AnalysisLabName.
    /// </summary>
    public override string ToString()
    {
        return Value;
    }

    /// <summary>
    /// Return true and a failure reason if the analysisLabName is invalid
    /// </summary>
    /// <param name="analysisLabName">The object to test</param>
    /// <param name="reason">The string reason</param>
    /// <returns>true if analysisLabName is invalid</returns>
    public static bool IsInvalid(string analysisLabName, [NotNullWhen(true)] out string? reason)
    {
        reason = null;
        // The checks run in order and only the first failure is reported: empty or whitespace,
        // then too long, then illegal characters.
        if (string.IsNullOrWhiteSpace(analysisLabName))
        {
            reason = "Analysis lab name cannot be empty";
        }
        else if (analysisLabName.Length > MaxLength)
        {
            // The limit is inclusive, so exactly 100 characters passes and 101 fails.
            reason = $"Analysis Lab name cannot be longer than {MaxLength} characters";
        }
        else if (!analysisLabName.HasValidChars())
        {
            reason = "Analysis Lab name contains illegal characters";
        }
        else
        {
            return false;
        }

        return true;
    }
}
